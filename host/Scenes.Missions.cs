// Story missions: the mission controller with its result labels, the mission tooltip, the dialog
// viewer with its two panels, the cut-scene camera and the sun that missions switch off indoors.
// Blank art; UI under the city's UIRoot (Scenes.Startup.cs).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityMissions()
    {
        GameObject ui = GameObject.Find("UIRoot") ?? new GameObject("UIRoot", typeof(RectTransform));

        GameObject tooltip = StartupChild(ui, "MissionTooltip");
        StartupChild(tooltip, "Text").AddComponent<Text>();
        tooltip.AddComponent<MissionTooltip>();

        MissionDialogs(ui);

        new GameObject("SunLight").AddComponent<SunLight>();
        GameObject cutCamera = new GameObject("CutSceneCamera");
        cutCamera.AddComponent<Camera>();
        cutCamera.AddComponent<PrilaVan.CutSceneCamera>();
    }

    /// <summary>
    /// "Dialogs" (DialogViewer): "Dialog" (UIPanelMacroDialog: speaker icon, text and a skip
    /// button, id 0) for story dialogs and "Message" (UIPanelMiniDialog) for short lines.
    /// </summary>
    static void MissionDialogs(GameObject ui)
    {
        GameObject viewer = StartupChild(ui, "Dialogs");
        GameObject dialog = StartupChild(viewer, "Dialog");
        UIPanelMacroDialog macro = dialog.AddComponent<UIPanelMacroDialog>();
        macro.Icon = StartupChild(dialog, "Icon").AddComponent<Image>();
        macro.Text = StartupChild(dialog, "Text").AddComponent<Text>();
        macro.SkipButton = StartupChild(dialog, "Skip").AddComponent<UIPointerDownUpElements>();
        macro.SkipButton.Elements = new[] { new UIPointerDownUpElements.Element { ID = 0, Image = macro.SkipButton.gameObject.AddComponent<Image>() } };
        GameObject message = StartupChild(viewer, "Message");
        UIPanelMiniDialog mini = message.AddComponent<UIPanelMiniDialog>();
        mini.Text = StartupChild(message, "Text").AddComponent<Text>();

        Component dialogs = viewer.AddComponent<DialogViewer>();
        StartupSet(dialogs, "m_DialogPanel", macro);
        StartupSet(dialogs, "m_MessagePanel", mini);
    }
}
