/*
 * Shows a timed hint through a dialog UI and hides it when the timer runs out. Only one countdown
 * runs at a time, and a new message restarts it. A short press on the dialog cancels the
 * countdown, so the hint then stays up.
 */
using System.Collections;
using UnityEngine;
using UserMessages;

public class ControllerHintMessage : MonoBehaviour
{
  class HintMessage
  {
    public string Text;
    public float Timer;
    public HintMessage(string text, float timer)
    {
      Text = text;
      Timer = timer;
    }
  }
  static ControllerHintMessage I;
  [SerializeField] UIUserDialogMessage UI;
  Coroutine hintCoroutine;
  public static bool Can => I != null && I.gameObject != null;

  void Awake()
  {
    I = this;
  }
  void Start()
  {
    UI.OnActive += OnUIActive;
  }
  void OnUIActive(int index, bool isLong)
  {
    if (!isLong && hintCoroutine != null)
    {
      StopCoroutine(hintCoroutine);
    }
  }
  public void Hide(){
    if (hintCoroutine!=null)
    {
      StopCoroutine(hintCoroutine);
    }
    if (UI)
    {
      UI.Active(false);
    }
  }
  public static void ShowMessage(UserMessageUIParams parameters, float timer = 5)
  {
    if (parameters == null)
    {
      return;
    }
    // Zero or negative durations fall back to five seconds.
    if (timer <= 0)
    {
      timer = 5;
    }
    if (Can)
    {
      I._ShowMessage(parameters, timer);
    }
  }
  void _ShowMessage(UserMessageUIParams parameters, float timer)
  {
    if (hintCoroutine != null)
      StopCoroutine(hintCoroutine);

    hintCoroutine = StartCoroutine(Timer(timer));

    if (UI)
    {
      UI.SetParameters(parameters);
    }
  }
  /// <summary>
  /// Uses real time, so the countdown still advances while the game's time scale is zero.
  /// </summary>
  IEnumerator Timer(float timer)
  {
    float wait = Time.realtimeSinceStartup + timer;
    while (Time.realtimeSinceStartup < wait)
    {
      yield return null;
    }

    UI.Active(false);
  }
}
