/*
 * Queues incoming phone calls and rings them one at a time. AddCaller appends a Caller and, when
 * idle, moves the phone to Wait. Wait picks the first queued caller and starts a delay coroutine
 * that waits on curYI and then calls StartAgain. StartAgain rings type 0 callers through the alert
 * sound and the UIPanelNewMobile panel, and type 1 callers through MobilePhoneUI. Answering
 * removes the caller from the queue, marks the phone InMission and starts the caller. Rejecting
 * moves the caller to the back, sets a 30 second delay and cancels it. Setting State runs side
 * effects, while writes to the state field skip them.
 */
using PrilaVan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MobilePhoneControl : MonoBehaviour
{
    public static MobilePhoneControl I;

    [SerializeField]
    private MobilePhoneUI UI;
    [SerializeField]
    private UIPanelNewMobile NewUI;
    AudioSource PhoneAudioSource;

    private List<Caller> CallersList;
    private Caller currentCaller;
    // The type 0 caller whose NewUI panel is showing; OnRejectClick has already moved currentCaller on.
    private Caller ringingCaller;
    private Coroutine BetweenCallsCoroutine;
    private Coroutine MoscowCallingCoroutine;

    public static event Action AnswerToCallEvent;
    public static event Action RejectCallEvent;

    #region private yield return variables
    private YieldInstruction yiCalling = new WaitForSeconds(2f);
    private YieldInstruction yiRestart = new WaitForSeconds(30f);
    private YieldInstruction yiAdd = new WaitForSeconds(10f);
    /// <summary>
    /// Delay that the next ring waits for: AddCaller sets 10 seconds or its own delay, and
    /// OnRejectClick sets 30 seconds. Until one of them runs it is null, so yiMakeCallDelay waits a
    /// single frame.
    /// </summary>
    private YieldInstruction curYI;
    #endregion

    #region state properties
    private MobileState state;
    public MobileState State
    {
        get
        {
            return state;
        }
        // Disable and Empty stop every pending ring and empty the queue, Wait schedules the next
        // ring, and Busy and InMission only store the value.
        set
        {
            state = value;
            switch (state)
            {
                case MobileState.Disable:
                case MobileState.Empty:
                    if (BetweenCallsCoroutine != null)
                        StopCoroutine(BetweenCallsCoroutine);
                    StopMoscowCallingCoroutine();
                    PlayCallingAlert(false);
                    DropCalls();
                    break;
                case MobileState.Wait:
                    WaitState();
                    break;
            }
        }
    }
    /// <summary>
    /// Drops null entries from the head of the queue and schedules a ring for the first real
    /// caller. With nothing left it writes Empty to the field, which skips the setter's clearing.
    /// </summary>
    private void WaitState()
    {
        PlayCallingAlert(false);
        StopMoscowCallingCoroutine();
        if (CallersList.Count > 0)
        {
            currentCaller = null;
            while (CallersList.Count > 0)
            {
                currentCaller = CallersList[0];
                if (currentCaller == null)
                    CallersList.RemoveAt(0);
                else
                    break;
            }
            if (currentCaller != null)
                MakeCallFromMoscow();
            else
                state = MobileState.Empty;
        }
        else
            state = MobileState.Empty;
    }
    private void DropCalls()
    {
        currentCaller = null;
        CallersList.Clear();
    }
    #endregion

    #region main unity methods
    /// <summary>
    /// Keeps a single instance in I. A second instance destroys only this component, not its
    /// GameObject, and leaves its CallersList null.
    /// </summary>
    private void Awake()
    {
        if (I != null)
            Destroy(this);
        else
        {
            I = this;
            CallersList = new List<Caller>();
            PhoneAudioSource = GetComponent<AudioSource>();
        }
    }
    /// <summary>
    /// Конфигурирование внутреннего сообщения телефона и загрузка данных
    /// </summary>
    void Start()
    {
        // Uses the AudioSource on this object, or asks AudioController for one and moves it onto
        // this transform at its local origin.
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
        GlobalEventInGame.PlayerIsDeath += GlobalEventInGame_PlayerIsDeathAndResspawn;
        GlobalEventInGame.PlayerRespawn += GlobalEventInGame_PlayerIsRespawn;
    }

    private void OnEnable()
    {
        if (UI != null)
        {
            UI.Reject += OnRejectClick;
            UI.Answer += OnAnswerClick;
        }
        if (NewUI != null)
        {
            NewUI.Answer += OnNewUIAnswerClick;
        }
        // Enabling schedules a ring for the first queued caller, if there is one.
        State = MobileState.Wait;
    }

    private void OnDisable()
    {
        if (UI != null)
        {
            UI.Reject -= OnRejectClick;
            UI.Answer -= OnAnswerClick;
        }
        if (NewUI != null)
        {
            NewUI.Answer -= OnNewUIAnswerClick;
        }
        // Busy makes StartAgain reschedule with the same delay instead of ringing.
        State = MobileState.Busy;
    }
    private void OnDestroy()
    {
        if (PhoneAudioSource != null)
            AudioController.UnuseSourceSFX(PhoneAudioSource);
        State = MobileState.Disable;
        // The events are static, so their handler lists are dropped here along with the singleton.
        AnswerToCallEvent = null;
        RejectCallEvent = null;

        GlobalEventInGame.PlayerIsDeath -= GlobalEventInGame_PlayerIsDeathAndResspawn;
        GlobalEventInGame.PlayerRespawn -= GlobalEventInGame_PlayerIsRespawn;
    }
    #endregion


    #region IncomingCalls
    private void OnAnswerClick()
    {
        if (currentCaller == null)
            return;
        // The answered caller may sit anywhere in the queue, because rejected and rung type 0
        // callers are moved to the back, so IndexOf looks for it wherever it is.
        int i = CallersList.IndexOf(currentCaller);
        if (i != -1)
            CallersList.RemoveAt(i);
        // Written to the field without side effects. A pending delay coroutine still runs, but
        // StartAgain rings nothing while state is InMission and currentCaller is set.
        state = MobileState.InMission;
        currentCaller.Start();
        if (AnswerToCallEvent != null)
            AnswerToCallEvent();
    }

    private void OnNewUIAnswerClick()
    {
        currentCaller = ringingCaller;
        OnAnswerClick();
    }

    private void OnRejectClick()
    {
        if (currentCaller == null)
            return;
        // Example with queue A, B, C where A is rejected: the queue becomes B, C, A, and WaitState
        // schedules B after 30 seconds.
        RepositionCurrentCaller();
        curYI = yiRestart;
        // Captured before WaitState, which reassigns currentCaller to the new queue head, so
        // Cancel goes to the caller that was actually rejected.
        Caller rejectedCaller = currentCaller;
        WaitState();
        rejectedCaller.Cancel();
    }
    private void RepositionCurrentCaller()
    {
        // With one caller there is nothing to rotate, so it stays first and rings again after the
        // delay.
        if (CallersList.Count > 1)
        {
            int i = CallersList.IndexOf(currentCaller);
            if (i != -1)
            {
                CallersList.RemoveAt(i);
                CallersList.Add(currentCaller);
            }
        }
    }
    private void MakeCallFromMoscow()
    {
        if (BetweenCallsCoroutine != null)
            StopCoroutine(BetweenCallsCoroutine);
        // Replacing the previous coroutine keeps at most one ring pending.
        BetweenCallsCoroutine = StartCoroutine(yiMakeCallDelay());
    }

    private void StopMoscowCallingCoroutine()
    {
        if (MoscowCallingCoroutine != null)
        {
            StopCoroutine(MoscowCallingCoroutine);
            MoscowCallingCoroutine = null;
        }
    }
    #endregion


    private void StartAgain()
    {
        // While Busy the wait repeats with the same curYI until the state changes.
        if (state == MobileState.Busy)
        {
            MakeCallFromMoscow();
            return;
        }
        // A null caller falls back to Wait, which either schedules the queue head or ends in
        // Empty.
        if (currentCaller == null)
            State = MobileState.Wait;
        else if (state == MobileState.Wait)
        {
            // Only the Wait state rings; Empty and InMission skip this.
            int callType = currentCaller.TypeCall;
            if (callType == CALL_TYPE_MOSCOW_CALLER)
            {
                if (NewUI != null)
                {
                    PlayCallingAlert(true);
                    StopMoscowCallingCoroutine();
                    MoscowCallingCoroutine = StartCoroutine(StartOperatorCallDelay());
                }
            }
            else if (callType == CALL_TYPE_SIMPSON_CALLER)
            {
                // MobilePhoneUI shows the caller's name. If that UI is inactive it raises Reject
                // at once, which lands in OnRejectClick.
                if (UI != null)
                    UI.SetState(currentCaller.NpcName);
            }
        }
    }
    /// <summary>
    /// Воспроизведение нового дизайна для Москва-Сити
    /// </summary>
    private IEnumerator StartOperatorCallDelay()
    {
        // The alert rings for 2 seconds before the panel opens. OnRejectClick runs first, so the
        // queue is rotated and the next ring scheduled even while the panel waits for an answer;
        // the panel shows, and its answer starts, the caller that rang (ringingCaller).
        yield return yiCalling;
        PlayCallingAlert(false);
        ringingCaller = currentCaller;
        OnRejectClick();
        NewUI.SetCaller(ringingCaller.NpcName);
        NewUI.Active(true);
    }

    /// <summary>
    /// Управление Аудио\вибро сигналом
    /// </summary>
    private void PlayCallingAlert(bool play)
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
            // Stops the source when it is playing, or whenever AudioController is not paused. A
            // silent source during a pause is left alone.
            if (PhoneAudioSource.isPlaying || !AudioController.IsPause)
                PhoneAudioSource.Stop();
        }
    }

    private IEnumerator yiMakeCallDelay()
    {
        yield return curYI;
        StartAgain();
    }

    /// <summary>
    /// Matches by NpcName, so AddCaller refuses a second caller with the same name even if it is a
    /// different object.
    /// </summary>
    private bool ExistsCaller(string nameCaller)
    {
        for (int i = CallersList.Count - 1; i >= 0; i--)
            if (CallersList[i].NpcName == nameCaller)
                return true;
        return false;
    }
    private bool IsCorrectTypeCall(int type)
    {
        return type == CALL_TYPE_MOSCOW_CALLER || type == CALL_TYPE_SIMPSON_CALLER;
    }

    #region Events from other systems
    private void GlobalEventInGame_PlayerIsDeathAndResspawn()
    {
        // Rejects the current call first, which does nothing when no caller is current. A running
        // mission is then recorded without side effects; otherwise Wait schedules the next ring.
        OnRejectClick();
        if (MiniKostilMissionController.I.HaveMission)
            state = MobileState.InMission;
        else
            State = MobileState.Wait;
    }

    private void GlobalEventInGame_PlayerIsRespawn()
    {
        // Writes the field only, so no ring is scheduled here.
        if (!WalkLifeController.I.IClickedRestart)
            state = MobileState.Wait;
    }
    #endregion



    /// <summary>
    /// Disable counts as busy too, so in either state AddCaller only queues.
    /// </summary>
    public bool Busy { get { return state == MobileState.Busy || state == MobileState.Disable; } }
    public enum MobileState { Disable, Empty, Busy, Wait, InMission }
    #region Constants
    public const int CALL_TYPE_SIMPSON_CALLER = 1;
    public const int CALL_TYPE_MOSCOW_CALLER = 0;
    #endregion

    /// <summary>
    /// Добавление сообщений
    /// </summary>
    public void AddCaller(Caller caller, float delay = -1)
    {
        // Null callers, names already queued and types other than 0 and 1 are ignored.
        if (caller == null || ExistsCaller(caller.NpcName) || !IsCorrectTypeCall(caller.TypeCall))
            return;

        CallersList.Add(caller);
        // While busy the caller is queued but no ring is scheduled.
        if (Busy)
            return;

        // A ring is scheduled only from Empty, or when this caller is the only one queued, and
        // never during a mission; otherwise the running cycle reaches it later. Example:
        // AddCaller(c, 5) on an empty queue rings c about 5 seconds later, and AddCaller(c) rings
        // it after 10.
        if (state == MobileState.Empty || CallersList.Count == 1)
        {
            if (!MiniKostilMissionController.I.HaveMission)
            {
                curYI = (delay < 0f) ? yiAdd : new WaitForSeconds(delay);
                State = MobileState.Wait;
            }
        }
    }
}
