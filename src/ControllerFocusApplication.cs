/*
 * Turns application focus loss and advert start or close into a game pause, and re-broadcasts
 * focus changes through the static ChangeFocus event with an option code. On losing focus, it
 * pauses the game, audio, timers and dialogs once, remembering whether the game was already
 * paused. When focus returns after an advert, it resumes and sends AdvertOption. An ordinary
 * return only raises Focus and does not resume. The static helpers do nothing when no instance
 * exists.
 */
using UnityEngine;
using Advertising;

public enum FocusState
{
    Focus,
    UnFocus
}

/// <summary>
/// Класс имитирует обработку событий сворачивания игрового приложения
/// </summary>
[Editor(Show = false)]
public class ControllerFocusApplication : MonoBehaviour
{
    public const int NothingOption = -1;
    public const int AdvertOption = 1;
    public const int OnClickOption = 2;
    public static event System.Action<FocusState, int> ChangeFocus;

    static ControllerFocusApplication instance;

    bool wasPaused = false;
    bool isPaused = false;
    int option;
    bool isAdvert = false;
    bool ignoreFocus = false;

    public static bool Can
    {
        get
        {
            // The gameObject check lets callers skip work once the instance's object has been
            // destroyed.
            return instance != null && instance.gameObject != null;
        }
    }
    /// <summary>
    /// Метод используется для правильного запуска всех процессов, при деактивации и активации приложения
    /// </summary>
    public static void RaiseChangeFocus(FocusState state, int option = NothingOption)
    {
        if (ChangeFocus != null)
            ChangeFocus(state, option);
    }


    public static void PauseGame()
    {
        if (Can)
            instance.Pause();
    }

    public static void ResumeGame()
    {
        if (Can)
            instance.Resume();
    }

    public static void SetFocus(bool focus)
    {
        if (Can)
            instance.OnApplicationFocus(focus);
    }

    /// <summary>
    /// Drops the focus option kept for the next return.
    /// </summary>
    public static void ClearQueue()
    {
        if (Can)
            instance.option = NothingOption;
    }

    void Awake()
    {
        if (instance != null)
        {
            // A second copy reports the duplicate and removes only its own component, so the first
            // instance stays in charge.
            EditorDebugError._Dublicate(this.GetType(), instance.gameObject, gameObject);
            Destroy(this);
            return;
        }
        instance = this;
    }

    void OnDestroy()
    {
        // Every subscriber of the static event is dropped.
        ChangeFocus = null;
    }

    void OnEnable()
    {
        InitAdCernel.GetAdvertCernel.ChangeState += OnAdvertStateChanged;
    }

    void OnDisable()
    {
        InitAdCernel.GetAdvertCernel.ChangeState -= OnAdvertStateChanged;
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (ignoreFocus)
            return;
        if (!focusStatus)
        {
            // The isPaused guard stops repeated focus losses from pausing again and overwriting
            // the saved pause state.
            if (!isPaused)
            {
                isPaused = true;
                Pause();
            }
            RaiseChangeFocus(FocusState.UnFocus);
        }
        else if (isAdvert)
        {
            isAdvert = false;
            Resume();
            RaiseChangeFocus(FocusState.Focus, AdvertOption);
        }
        else
            RaiseChangeFocus(FocusState.Focus);
    }

    void OnAdvertStateChanged(AdvertStateInfo info)
    {
        if (info.StateAdvert == StateAdvert.Begin)
        {
            // isAdvert is set before the simulated focus loss, so the later focus return takes the
            // resume branch.
            isAdvert = true;
            OnApplicationFocus(false);
        }
        else if (info.StateAdvert == StateAdvert.Closed)
        {
            // Closing an advert acts as a focus return; it resumes only if isAdvert is still set.
            // All other advert states are ignored.
            OnApplicationFocus(true);
        }
    }

    void Pause()
    {
        // The prior pause state is saved first so Resume can restore it. A game that was already
        // paused stays paused after Resume.
        wasPaused = GameController.Paused;
        GameController.SetPause_t(true);
        AudioController.Pause(true);
        TimerController.Instance.Pause(true);
        DialogViewer.I.DeepPaused = true;
    }

    void Resume()
    {
        AudioController.Pause(false);
        TimerController.Instance.Pause(false);
        GameController.SetPause_t(wasPaused);
        DialogViewer.I.DeepPaused = false;
        // Both flags are cleared so the next focus loss or advert pauses again.
        isPaused = false;
        isAdvert = false;
    }
}
