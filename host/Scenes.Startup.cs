// Start-up: scene 0 (consent, then the menu), scene 1 (the menu loads the game's data and the
// player's saves, then the city or the tutorial) and the core of the city (GameController,
// GameMenu on the UI root with its panels, the timers, the sound, the saving and the
// application's focus).
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void ConsentObjects()
    {
        GameObject consent = new GameObject("Consent");
        HandlerGDPR gdpr = consent.AddComponent<HandlerGDPR>();
        gdpr.Window = StartupChild(consent, "Window");
        gdpr.Accept = StartupChild(gdpr.Window, "Accept").AddComponent<Button>();
        gdpr.Decline = StartupChild(gdpr.Window, "Decline").AddComponent<Button>();
        consent.AddComponent<HostPlayerConsent>().Accept = gdpr.Accept;

        SceneLoadAnalytics loader = new GameObject("SceneLoadAnalytics").AddComponent<SceneLoadAnalytics>();
        typeof(SceneLoadAnalytics).GetField("gdpr", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader, gdpr);

        // The ad and analytics services start here too, waiting on the same consent (Scenes.Ads.cs).
        AdObjects(gdpr);
    }

    static partial void MenuObjects()
    {
        GameObject canvas = new GameObject("MenuCanvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        MenuScript menu = canvas.AddComponent<MenuScript>();
        menu.MenuPanel = StartupChild(canvas, "MenuPanel");
        menu.LoadingPanel = StartupLoadingPanel(canvas.transform);
    }

    static partial void CityCore()
    {
        Resources.RegisterPrefab("UI/LoadingPanel", () => StartupLoadingPanel(null).gameObject);
        // The city loaded on its own (the tests load scene 2 straight away) first gets what scenes
        // 0 and 1 leave for it: the kept services (Scenes.Ads.cs), the game's data and the saves.
        if (GameObject.FindObjectOfType<SceneLoadAnalytics>() == null)
        {
            AdObjects(null);
            StaticData.LoadAllAsset();
            StaticData.LoadPD();
        }

        new GameObject("GameController").AddComponent<GameController>();
        new GameObject("TimerController").AddComponent<TimerController>();
        new GameObject("SaveDataController").AddComponent<SaveDataController>();
        new GameObject("ControllerFocusApplication").AddComponent<ControllerFocusApplication>();
        GameObject audio = new GameObject("Audio");
        audio.AddComponent<AudioController>();
        audio.AddComponent<AudioSettings>();

        GameObject root = new GameObject("UIRoot", typeof(RectTransform));
        Canvas canvas = root.AddComponent<Canvas>();
        canvas.worldCamera = new GameObject("UICamera").AddComponent<Camera>();
        GameMenu menu = root.AddComponent<GameMenu>();
        menu.Canvas = canvas;
        menu.CanvasRoot = (RectTransform)root.transform;
        menu.ParentTakenFlyView = (RectTransform)StartupChild(root, "TakenFlyView").transform;
        menu.GamePanel = StartupChild(root, "GamePanel").AddComponent<UIGamePanel>();
        menu.PausePanel = StartupChild(root, "PausePanel").AddComponent<UIPausePanel>();
    }

    /// <summary>The loading panel of the menu and of the loads from the city: the percent, the tip and the bar.</summary>
    static UIPanelLoading StartupLoadingPanel(Transform parent)
    {
        GameObject go = new GameObject("LoadingPanel", typeof(RectTransform));
        go.transform.SetParent(parent, false);
        UIPanelLoading panel = go.AddComponent<UIPanelLoading>();
        panel.LoadPercent = StartupChild(go, "LoadPercent").AddComponent<Text>();
        panel.LoadText = StartupChild(go, "LoadText").AddComponent<Text>();
        panel.LoadSlider = StartupChild(go, "LoadSlider").AddComponent<Slider>();
        return panel;
    }

    /// <summary>Set by the start (Program): its player taps what HostTaps hands him; tests tap for themselves.</summary>
    public static bool HostPlays;

    /// <summary>In the host's run, the player taps the button the given seconds after it shows.</summary>
    static void HostTaps(Button button, float after)
    {
        if (!HostPlays) return;
        HostPlayerConsent player = button.gameObject.AddComponent<HostPlayerConsent>();
        player.Accept = button;
        player.After = after;
    }

    static GameObject StartupChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}

/// <summary>
/// The player at the host's screen: a second after the consent window shows, taps Accept (and,
/// in the host's run, a few seconds into the tutorial, the game's "Pause" message if it is up,
/// then the tutorial's Skip: Scenes.HostTaps).
/// </summary>
public class HostPlayerConsent : MonoBehaviour
{
    public Button Accept;
    public float After = 1f;

    private void Update()
    {
        if (!Accept.gameObject.activeInHierarchy)
        {
            return;
        }
        After -= Time.unscaledDeltaTime;
        if (After <= 0f)
        {
            // The game's message ("Pause") lies over the screen: he taps it first, then what is under it.
            UIMessageForUser message = ControllerMessageForUser.I != null ? ControllerMessageForUser.I.UIMessagePanel : null;
            if (message != null && message.gameObject.activeInHierarchy)
            {
                message.Button.DownTrigger(0);
                message.Button.UpTrigger(0);
                return;
            }
            Accept.onClick.Invoke();
            enabled = false;
        }
    }
}
