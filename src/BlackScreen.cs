/*
 * Fades a full-screen UI image in, out, or in-then-out, and runs an optional callback when the
 * fade ends. Show, Hide and Blink all go through Run, which starts one coroutine at a time and
 * uses mode to remember whether the image should stay visible when it finishes. Every path,
 * whether finished, forced or instant, ends in Finish. Finish sets the final image state, hides
 * wrecked vehicles and invokes the stored callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Класс отвечает за затемнение и появление экрана.
/// </summary>
[Editor(Show = false)]
public class BlackScreen : MonoBehaviour
{
    private System.Action onComplete;
    public static BlackScreen Instance;
    private Color baseColor;
    private float duration;
    private Coroutine current;
    /// <summary>
    /// 0 means idle, 1 means the image ends fully covered and enabled, and 2 means it ends
    /// disabled.
    /// </summary>
    private int mode;
    public Image Image;


    /// <summary>
    /// A single cached instance is reused for every yield instead of allocating one per frame.
    /// </summary>
    private YieldInstruction waitFrame = new WaitForEndOfFrame();

    void Awake()
    {
        Instance = this;
        // The colour set in the inspector is the fully shown colour that FadeOut starts from and
        // Finish restores.
        baseColor = Image.color;
        Image.enabled = false;
    }


    private void BeforeFade()
    {
    }

    void ClearWreckedVehicles()
    {
        if (WreckedVehiclesController.I != null)
            WreckedVehiclesController.I.HideAllWrecks();

    }
    /// <summary>
    /// Появление
    /// </summary>
    /// <returns></returns>
    private IEnumerator FadeIn()
    {
        BeforeFade();
        Image.enabled = true;
        var alpha = baseColor;
        alpha.a = 0;
        Image.color = alpha;
        Image.enabled = true;
        // Alpha rises by step × TimeManager.UnscaledDeltaTime per frame. For example, a duration
        // of 0.5 gives step 2, so at 60 fps each frame adds about 0.033 and the fade takes about
        // 30 frames.
        float step = 1f / duration;
        while (alpha.a < 1)
        {
            alpha.a += step * TimeManager.UnscaledDeltaTime;
            Image.color = alpha;
            yield return waitFrame;
        }
        Finish();
    }
    /// <summary>
    /// Затухание 
    /// </summary>
    /// <returns></returns>
    private IEnumerator FadeOut()
    {
        BeforeFade();
        Image.enabled = true;
        // The fade starts from the base colour's own alpha, not from a forced 1.
        var alpha = baseColor;

        Image.color = alpha;
        float step = 1f / duration;

        while (alpha.a > 0f)
        {
            alpha.a -= step * TimeManager.UnscaledDeltaTime;
            Image.color = alpha;
            yield return waitFrame;
        }

        Finish();
    }


    IEnumerator FadeInOut()
    {
        BeforeFade();
        var alpha = baseColor;
        alpha.a = 0;
        Image.color = alpha;
        Image.enabled = true;
        // Each half takes half the total time. Blink(1) fades in over 0.5 s and out over 0.5 s.
        var partTime = duration * 0.5f;
        float step = 1f / partTime;
        while (alpha.a < 1)
        {
            alpha.a += step * TimeManager.UnscaledDeltaTime;
            Image.color = alpha;
            yield return waitFrame;
        }

        // Alpha can overshoot 1 in the last frame, so it is pinned before the fade back down.
        alpha.a = 1;
        Image.color = alpha;
        // Switching to mode 2 here makes Finish disable the image after the second half. If Finish
        // is forced during the first half, mode is still 1 and the image is left covering.
        mode = 2;

        while (alpha.a > 0f)
        {
            alpha.a -= step * TimeManager.UnscaledDeltaTime;
            Image.color = alpha;
            yield return waitFrame;
        }

        Finish();
    }

    void Finish()
    {
        if (current != null)
            StopCoroutine(current);

        Image.enabled = mode == 1;
        if (mode == 1)
            Image.color = baseColor;
        mode = 0;

        ClearWreckedVehicles();
        if (onComplete != null)
        {
            // The callback is cleared before it is invoked, so it can start a new fade through
            // Show, Hide or Blink without that fade's callback being wiped.
            var t = onComplete;
            onComplete = null;
            t();
        }

    }

    /// <summary>
    /// Передает вызовы в корутины
    /// </summary>
    private void Run(int newMode, float time, bool forceOffLast, IEnumerator routine, System.Action action)
    {
        if (forceOffLast && mode != 0)
            Finish();
        // While another fade is running and forceOffLast is false, the request and its action are
        // silently ignored.
        if (mode == 0)
        {
            onComplete = action;
            mode = newMode;
            if (time > 0)
            {
                duration = time;
                current = StartCoroutine(routine);
            }
            else Finish();
        }
    }
    /// <summary>
    /// Показывает полностью затененную картинку.
    /// </summary>
    /// <param name="time">Время затемнения. Если <=0, то сразу</param>
    /// <param name="forceOffLast">При true будет выполнено принудительное отключение предыдущего процесса </param>
    public void Show(float time = -1, System.Action action = null, bool forceOffLast = false)
    {
        Run(1, time, forceOffLast, FadeIn(), action);
    }

    /// <summary>
    /// Затухает до прозрачного состояния
    /// </summary>
    /// <param name="time">Время затухания</param>
    /// <param name="forceOffLast">При true будет выполнено принудительное отключение предыдущего процесса </param>
    public void Hide(float time = -1, System.Action action = null, bool forceOffLast = false)
    {
        Run(2, time, forceOffLast, FadeOut(), action);
    }

    public void Blink(float time, System.Action action = null, bool forceOffLast = false)
    {
        Run(1, time, forceOffLast, FadeInOut(), action);
    }
}
