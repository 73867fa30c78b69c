// Story missions: the mission controller with its result labels and the first mission's prefab,
// the arrow toward the mission's step, the mission tooltip, the dialog viewer with its two panels,
// the cut-scene camera and the sun that missions switch off indoors, and the missions' AI on the hero.
// Blank art; UI under the city's UIRoot (Scenes.Startup.cs).
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityMissions()
    {
        GameObject ui = MissionScenery();
        MissionController(ui);
        MissionArrow(ui);
        // The hero's body carries the missions' AI as the missions' characters do: the player's own
        // missions (BotPlayerMission) set their character's pace through it.
        GameObject.FindWithTag("Player").AddComponent<MissionAI>();
    }

    /// <summary>What the tutorial shares with the city's missions: tooltip, dialogs, sun and cut-scene camera.</summary>
    static GameObject MissionScenery()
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
        return ui;
    }

    /// <summary>The story missions by number (MiniKostilMissionController.MissionPath); the host makes the first.</summary>
    public static readonly string[] StoryMissionPaths = { "Missions/Mission1", "Missions/Mission2", "Missions/Mission3", "Missions/Mission4" };

    /// <summary>Where the first mission's step waits for the hero: the roof of the house.</summary>
    public static readonly Vector3 StoryRoof = new Vector3(0, 0, 40);

    /// <summary>
    /// "MissionController" (MiniKostilMissionController) with its labels of a mission's end under
    /// "MissionUI", and the first mission: one sub-mission whose step (Destination) waits on the
    /// roof, then a cut scene (CutScene1_3) whose only point ends mission 1.
    /// </summary>
    static void MissionController(GameObject ui)
    {
        GameObject labels = StartupChild(ui, "MissionUI");
        ControllerMissionUI missionUI = labels.AddComponent<ControllerMissionUI>();
        GameObject done = StartupChild(labels, "Completed");
        missionUI.Completed = done.AddComponent<UIMissionCompletedInfo>();
        missionUI.Completed.RewardCoinsText = StartupChild(done, "Coins").AddComponent<Text>();
        missionUI.Completed.RewardCoinsImage = StartupChild(done, "CoinsIcon").AddComponent<Image>();
        missionUI.Completed.RewardAmmoText = StartupChild(done, "Ammo").AddComponent<Text>();
        missionUI.Completed.RewardAmmoImage = StartupChild(done, "AmmoIcon").AddComponent<Image>();
        GameObject failed = StartupChild(labels, "Failed");
        missionUI.Failed = failed.AddComponent<UIMissionFailedInfo>();
        missionUI.Failed.FailedText = StartupChild(failed, "Text").AddComponent<Text>();

        MiniKostilMissionController controller = new GameObject("MissionController").AddComponent<MiniKostilMissionController>();
        controller.MissionUI = missionUI;
        ShopSet(controller, "MissionPath", StoryMissionPaths);
        ShopSet(controller, "skipMiss", new int[0]);
        ShopSet(controller, "m_AudioClip", new AudioClip());

        Resources.RegisterPrefab(StoryMissionPaths[0], () =>
        {
            WholeMissionControllerSpawner mission = new GameObject("Mission1").AddComponent<WholeMissionControllerSpawner>();
            ShopSet(mission, "m_SubMissions", new List<SubMission> { EngineLoop.Prefab(StoryPart).GetComponent<SubMission>() });
            return mission.gameObject;
        });
    }

    static GameObject StoryPart()
    {
        SubMission part = new GameObject("SubMission1").AddComponent<SubMission>();
        GameObject go = WeaponChild(part.gameObject, "Mission");
        go.SetActive(false);
        Destination roof = WeaponChild(go, "Roof").AddComponent<Destination>();
        roof.transform.position = StoryRoof;
        GoToHouseMission mission = go.AddComponent<GoToHouseMission>();
        ShopSet(mission, "m_Tasks", new List<SimpleWaypoint> { roof });
        ShopSet(mission, "m_HiddenTasks", new List<SimpleWaypoint>());
        ShopSet(mission, "gotoInTrigger", WeaponChild(go, "Door").AddComponent<TriggerZone>());
        ShopSet(mission, "targetTeleport", WeaponChild(go, "Inside").transform);
        ShopSet(mission, "looooooooook", roof.transform);
        part.Mission = mission;

        GameObject after = WeaponChild(part.gameObject, "After");
        after.SetActive(false);
        CutScene1_3 scene = after.AddComponent<CutScene1_3>();
        ShopSet(scene, "m_PlayerPos", roof.transform);
        CameraControlPoint point = new CameraControlPoint { Position = roof.transform, OnEnd = new UnityEngine.Events.UnityEvent() };
        point.OnEnd.AddListener(scene.End);
        part.After = after.AddComponent<CameraEffectCutScene>();
        ShopSet(part.After, "m_ControlPoints", new List<CameraControlPoint> { point });
        return part.gameObject;
    }

    /// <summary>
    /// The arrow on the screen toward the mission's step (the tutorial's checkpoint too), from a
    /// pool of arrows (each an image with its distance label) under "Arrows".
    /// </summary>
    static CheckPointArrow MissionArrow(GameObject ui)
    {
        Resources.RegisterPrefab("Prefab/CheckPointArrow", () =>
        {
            GameObject one = new GameObject("CheckPointArrow", typeof(RectTransform));
            ((RectTransform)one.transform).sizeDelta = new Vector2(60, 60);
            one.AddComponent<Image>();
            StartupChild(one, "Distance").AddComponent<Text>();
            return one;
        });
        GameObject arrows = StartupChild(ui, "CheckPointArrow");
        Transform pool = StartupChild(arrows, "Arrows").transform;
        ShopSet(arrows.AddComponent<MiniPullCheckArrow>(), "ParentArrows", pool);
        CheckPointArrow arrow = arrows.AddComponent<CheckPointArrow>();
        arrow.ViewCam = Camera.main;
        ShopSet(arrow, "parentUnique", pool);
        ShopSet(arrow, "blockZones", new List<RectTransform>());
        return arrow;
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

        DialogViewer dialogs = viewer.AddComponent<DialogViewer>();
        ShopSet(dialogs, "m_DialogPanel", macro);
        ShopSet(dialogs, "m_MessagePanel", mini);
    }
}
