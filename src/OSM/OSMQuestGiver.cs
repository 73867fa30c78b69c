/*
 * Places a quest giver in the world and runs a state machine over its info. Setting State stores
 * the value, runs OnStateChanged and then raises Change, which Start wires to
 * OSMQuestGiverControl.m_Change. Start begins at Init, which reads the persisted timestamp for
 * this giver's ID and either draws a new mission at once or waits out the remaining cooldown.
 * Entering the view's zone hands the giver to the control, and accepting starts the mission
 * through OSMMissionControl. The mission's complete event leads to Wait after storing a new
 * cooldown start, while fail or cancel lead to Ready, and the child view is shown or hidden as
 * states change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OSM
{
    public class OSMQuestGiver : MonoBehaviour
    {
        public event System.Action<OSMQuestGiver> Change;

        /// <summary>
        /// Cached transform, set in Awake; NonSerialized keeps it out of the serialized component
        /// data.
        /// </summary>
        [NonSerialized] public Transform TF;
        [SerializeField] OSMQuestGiverInfo info;
        public OSMQuestGiverInfo Info
        {
            get { return info; }
        }

        /// <summary>
        /// Handle of the running cooldown coroutine, or null. stopCoroutine clears it before each
        /// new timer, so at most one timer runs per giver.
        /// </summary>
        Coroutine cor = null;
        private IContactEnter View;

        private OSMQuestGiverState State
        {
            set
            {
                // Sets can nest, because EmptyMission and MissionComplete set State again inside
                // OnStateChanged. Change then fires twice, inner first, and both calls see the
                // final state.
                info.State = value;
                OnStateChanged();
                if (Change != null) Change(this);
            }
        }

        public void m_BeginMission()
        {
            State = OSMQuestGiverState.MissionStart;
        }

        /// <summary>
        /// Detaches the mission-result handlers. It is called on each result and on destroy, so
        /// results of later missions do not reach this giver.
        /// </summary>
        void OnDisableMission()
        {
            OSMMissionControl.MissionComplete -= OnMissionComplete;
            OSMMissionControl.MissionFail -= OnMissionFail;
            OSMMissionControl.MissionCancel -= OnMissionFail;
        }

        private void OnMissionComplete(OSMMissionInfo info)
        {
            OnDisableMission();
            State = OSMQuestGiverState.MissionComplete;
        }

        private void OnMissionFail()
        {
            OnDisableMission();
            State = OSMQuestGiverState.Ready;
        }

        void stopCoroutine()
        {
            if (cor != null)
            {
                StopCoroutine(cor);
                cor = null;
            }
        }

        private void OnStateChanged()
        {
            switch (info.State)
            {
                case OSMQuestGiverState.MissionStart:
                    stopCoroutine();

                    // The mission is started before the result handlers are attached, so result
                    // events raised during StartMission itself would not reach this giver.
                    OSMMissionControl.StartMission(Info.MissionInfo);

                    OSMMissionControl.MissionComplete += OnMissionComplete;
                    OSMMissionControl.MissionFail += OnMissionFail;
                    OSMMissionControl.MissionCancel += OnMissionFail;

                    View.Active(false);
                    break;

                case OSMQuestGiverState.Ready:
                    stopCoroutine();
                    View.Active(true);
                    break;

                case OSMQuestGiverState.EmptyMission:
                    // Draws a mission from this giver's list and then moves straight on to Ready.
                    info.MissionInfo = OSMMissionControl.GetRandom(info.ID, info.OSMMiniMissionList);
                    State = OSMQuestGiverState.Ready;
                    break;

                case OSMQuestGiverState.MissionComplete:
                    stopCoroutine();
                    // The cooldown start is stored both in info and in
                    // StaticData.PD.QuestGiverTimers under this ID, so Init can resume the wait
                    // after a reload.
                    info.BeginTimeDelay = System.DateTime.UtcNow;
                    StaticData.PD.QuestGiverTimers[info.ID] = info.BeginTimeDelay.Ticks;
                    cor = StartCoroutine(startTimer(info.SecondsDelay));
                    State = OSMQuestGiverState.Wait;
                    break;

                case OSMQuestGiverState.Wait:
                    View.Active(true);
                    break;

                case OSMQuestGiverState.Init:

                    stopCoroutine();

                    // Получаем текущее время
                    long timeNow = System.DateTime.UtcNow.Ticks;

                    if (info.ID > 3)
                    {
                        Debug.Log("Giver Error");
                    }

                    // Берем время из таймера
                    long timeOld = StaticData.PD.QuestGiverTimers[info.ID];

                    // Получаем время задержки и конвертируем во время из секунд
                    long delay = System.TimeSpan.FromSeconds(info.SecondsDelay).Ticks;

                    // Restores the cooldown start so the dialog's countdown can compute the
                    // remaining time.
                    info.BeginTimeDelay = new System.DateTime(timeOld);

                    // Take a 600 s delay as an example. If 200 s have passed since timeOld, the
                    // else branch waits the remaining 400 s; after 700 s the cooldown is over and
                    // a new mission is drawn.
                    if (timeNow > (timeOld + delay))
                    {
                        State = OSMQuestGiverState.EmptyMission;
                    }
                    else
                    {
                        // начинаем ождать время
                        cor = StartCoroutine(startTimer((float)(new System.TimeSpan(delay - (timeNow - timeOld)).TotalSeconds)));
                        State = OSMQuestGiverState.Wait;

                        StaticData.SaveDataObject("QuestGiverTimers");
                    }
                    break;

                case OSMQuestGiverState.NoReady:
                    stopCoroutine();
                    View.Active(false);
                    break;

                default:
                    break;
            }
        }

        // Вызывается при создании. Используется для подготовки данных
        // до того как мира погрузиться.
        void Awake()
        {
            TF = transform;
            // The true argument includes inactive children, so a view that starts hidden is still
            // found.
            View = GetComponentInChildren<IContactEnter>(true);
        }

        /// <summary>
        /// Handles the change of the giver last entered (the control's Current), not only this one.
        /// This view is hidden while its mission runs and shown again when it reaches Wait or Ready.
        /// </summary>
        private void m_Static_Change(OSMQuestGiverInfo info1)
        {
            if (info1.State == OSMQuestGiverState.MissionStart)
            {
                View.Active(false);
            }
            else if (info1.State == OSMQuestGiverState.Wait)
            {
                View.Active(true);
            }
            else if (info1.State == OSMQuestGiverState.Ready)
            {
                View.Active(true);
            }
        }


        // Срабатывает когда мир погрузился
        void Start()
        {
            // Without a view only the error is reported, and the giver still raises Change and
            // enters Init.
            if (View == null)
            {
                EditorDebugError._NullObject(this.GetType(), "View", true);
            }
            else
            {
                View.Enter += OnEnter;
                OSMQuestGiverControl.OffViewAllQuestGivers += View.Active;

                OSMQuestGiverControl.Change += m_Static_Change;
            }

            Change += OSMQuestGiverControl.m_Change;

            // Init runs in Start, after Awake has looked up the view that its states call.
            State = OSMQuestGiverState.Init;

        }

        private void OnEnable()
        {
            // These two are attached on enable rather than in Start, so they stop while the giver
            // is disabled.
            TasksPanelUI.LockZone += ClearTimerActiveZone;
            OSMMissionControl.MissionRestart += Restart;
        }

        private void OnDisable()
        {
            // Если отключается для отключяется ивент получения квеста
            TasksPanelUI.LockZone -= ClearTimerActiveZone;
            OSMMissionControl.MissionRestart -= Restart;
        }

        private void OnDestroy()
        {
            if (View != null)
            {
                View.Enter -= OnEnter;
                OSMQuestGiverControl.OffViewAllQuestGivers -= View.Active;

                OSMQuestGiverControl.Change -= m_Static_Change;
            }

            OnDisableMission();
        }

        private void OnEnter()
        {
            // Entries are ignored while the lock flag set by ClearTimerActiveZone is up.
            if (TasksPanelUI.lockZone) return;
            if (info.State != OSMQuestGiverState.NoReady)
            {
                OSMQuestGiverControl.m_QuestGiverEntered(this);
            }
            else
            {
                EditorDebugError.ErrorMore(this.GetType(), " QuestGiver has NoReady state, but he is enter.", true);
            }
        }

        /// <summary>
        /// Counts down with unscaled time, so changing the time scale does not stretch the
        /// cooldown, and it ends by drawing a new mission.
        /// </summary>
        IEnumerator startTimer(float second)
        {
            YieldInstruction fixedUpdate = new WaitForEndOfFrame();
            while (second > 0)
            {
                yield return fixedUpdate;

                second -= Time.unscaledDeltaTime;
            }
            cor = null;
            State = OSMQuestGiverState.EmptyMission;
        }

        void ClearTimerActiveZone()
        {
            // Raises the shared lock and clears it after 0.5 s of TimeManager time; each call
            // starts its own coroutine.
            TasksPanelUI.lockZone = true;
            StartCoroutine(WaitLockZone());
        }

        IEnumerator WaitLockZone()
        {
            YieldInstruction fixedUpdate = new WaitForEndOfFrame();
            float timerS = 0.5f;
            while (timerS > 0)
            {
                yield return fixedUpdate;

                timerS -= TimeManager.TimeDeltaTime;
            }
            TasksPanelUI.lockZone = false;
        }

        void Restart(int ID)
        {
            if (ID != Info.ID) return;
            // Sets the field instead of State, so Change is not raised, while OnStateChanged still
            // starts the mission again and attaches its result handlers.
            info.State = OSMQuestGiverState.MissionStart;
            OnStateChanged();
        }
    }
}
