/*
 * Drives scene-level game state: Awake prepares vehicle prefabs, logging, the time scale, the
 * static Instance and pause flag, and the localized strings, and Start may then open the promo
 * browser. SetPause_t is the single pause switch, passing each change on to TimeManager,
 * AudioController and the SetPause event. Restarting and quitting both save player data first, and
 * OnDestroy clears the static event subscriptions held by Healther and CarLife.
 */
using UnityEngine;
using Advertising;
using UnityEngine.SceneManagement;
using static Advertising.InitAdCernel;

public class GameController : MonoBehaviour
{
    public static System.Action<bool> SetPause;
    public static GameController Instance = null;
    public bool IsTutorial = false;

    [SerializeField]
    private bool DebugLog = true;

    /// <summary>
    /// Returns early when the state is unchanged, so subscribers hear only real transitions; Paused
    /// is set before anyone is notified so that handlers read the new value.
    /// </summary>
    public static void SetPause_t(bool pause)
    {
        if (Paused == pause)
        {
            return;
        }
        Paused = pause;
        TimeManager.SetPause(pause);
        AudioController.SetPause(pause);
        if (SetPause != null) { SetPause(pause); }
    }

    void OnDestroy()
    {
        Healther.ResetGlobalEvents();
        CarLife.ResetGlobalEvents();
    }

    void OnValidate()
    {
        CheckActiveLogging();
    }

    void CheckActiveLogging()
    {
        // Logging is forced on so that this error is visible; Awake later applies the DebugLog
        // value.
        if (!DebugLog)
        {
            Debug.unityLogger.logEnabled = true;
            Debug.LogError("DebugLog is inactive");
        }
    }

    void Awake()
    {
        VehiclesMiscStaticData.Prefabs();
        Debug.unityLogger.logEnabled = DebugLog;

        TimeManager.AddScale(1f);
        Instance = this;
        // Paused is static and outlives scene reloads, so it is cleared here.
        Paused = false;
        ConstStrings.LangChanged();
    }

    void Start()
    {
        GetAdvertCernel.AAAAAAAAAAAAAAAAAAAAAs();
        // The flag skips the promo browser for exactly one Start and is then consumed.
        if (StaticData.ChangeTutorialOnGame)
        {
            StaticData.ChangeTutorialOnGame = false;
        }
        else
        {
            CallBrowserIfShoucl();
        }
    }

    public void CallBrowserIfShoucl()
    {
        if (PromoSDK.IsOneShot == false)
        {
            // Subscribed before opening so the hide notification is not missed; OnBrowserHide
            // removes the subscription once the browser reports it is inactive.
            PromoSDK.BrowserActive += OnBrowserHide;
            if (PromoSDK.IsCanOpen) { PromoSDK.Open("Begin Loading"); }
        }
    }

    void OnBrowserHide(bool active)
    {
        if (active == false)
        {
            PromoSDK.BrowserActive -= OnBrowserHide;
        }
        ControllerFocusApplication.SetFocus(!active);
    }

    public void RestartGame()
    {
        // Saving comes first so progress is kept, and the loading panel then tracks the async load
        // of scene 2.
        StaticData.SavePD();
        GameObject go = Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject))) as GameObject;
        go.transform.SetParent(GameMenu.Instance.CanvasRoot, false);
        AsyncOperation op = SceneLoadAnalytics.SceneLoadAsync(2);
        go.GetComponent<UIPanelLoading>().StartLoading(op);
    }

    void OnApplicationQuit()
    {
        StaticData.SavePD();
    }

    public static bool Paused = false;
}
