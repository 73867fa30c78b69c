/*
 * Shows the call window for type 1 callers and reports the player's choice through the Reject and
 * Answer events. SetState fills in the name and opens the window, which starts the alert sound and
 * a 15 second timer that rejects automatically. Button releases answer or reject, and every close
 * stops both the timer and the sound.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MobilePhoneUI : MonoBehaviour
{
    public event Action Reject;
    public event Action Answer;
    
    [SerializeField]
    private GameObject MobilePhonePanel;
    [SerializeField]
    private Text CallerNameText;
    [SerializeField]
    private UIPointerDownUpElements Buttons;

    private const string defaultName = "N/A";

    AudioSource PhoneAudioSource;
    private YieldInstruction yi = new WaitForSeconds(15f);


    /// <summary>
    /// Конфигурирование UI телефона и загрузка данных
    /// </summary>
    void Awake()
    {
        PhoneAudioSource = GetComponent<AudioSource>();
    }
    void Start()
    {
        if (PhoneAudioSource != null)
            AudioController.Register(PhoneAudioSource, false);
        else
        {
            AudioController.GetAudioSource(out PhoneAudioSource, false);
            if (PhoneAudioSource != null)
            {
                PhoneAudioSource.transform.SetParent(transform);
                PhoneAudioSource.transform.localPosition = Vector3.zero;
            }
        }
        Buttons.Callback += OnButtonsClick;

        WindowStateSwitch(false);
    }
    void OnDestroy()
    {
        if (PhoneAudioSource != null)
            AudioController.UnuseSourceSFX(PhoneAudioSource);
    }
    /// <summary>
    /// When this component is not active and enabled, nothing is shown and Reject is raised
    /// immediately, so the controller reschedules instead of waiting.
    /// </summary>
    public void SetState(string namecaller)
    {
        if (!isActiveAndEnabled)
        {
            if (Reject != null)
                Reject();
            return;
        }
        CallerNameText.text = string.IsNullOrEmpty(namecaller) ? defaultName : namecaller;
        WindowStateSwitch(true);
    }

    /// <summary>
    /// Нажатие кнопки телефона
    /// </summary>
    private void OnButtonsClick(int id, bool state)
    {
        // Only the false call of the callback acts. Id 0 answers, id 1 also notifies
        // MiniKostilMissionController before rejecting, and other ids are ignored.
        if (state)
            return;
        switch (id)
        {
            case 0: OnAnswer(); break;
            case 1: MiniKostilMissionController.I.InvokeClickReject(); OnReject(); break;
        }
    }


    #region events
    private void OnAnswer()
    {
        WindowStateSwitch(false);
        if (Answer != null)
            Answer();
    }
    private void OnReject()
    {
        WindowStateSwitch(false);
        if (Reject != null)
            Reject();
    }
    #endregion

    /// <summary>
    /// Включение\выключение Аудио\вибро сигнала звонка
    /// </summary>
    private void PlayAlertSound(bool play)
    {
        if (PhoneAudioSource == null)
            return;
        if (play)
        {
            if (!PhoneAudioSource.isPlaying)
                PhoneAudioSource.Play();
        }
        else
        {
            if (PhoneAudioSource.isPlaying || !AudioController.IsPause)
                PhoneAudioSource.Stop();
        }
    }

    private void WindowStateSwitch(bool state)
    {
        MobilePhonePanel.SetActive(state);
        PlayAlertSound(state);
        // Stopping coroutines first means reopening restarts the 15 second timer and closing
        // cancels it.
        StopAllCoroutines();
        if (state)
            StartCoroutine(yiStart());
    }

    private IEnumerator yiStart()
    {
        // No click within 15 seconds counts as a rejection.
        yield return yi;
        OnReject();
    }
}
