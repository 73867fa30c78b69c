using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Obfuscator.Attribute;

namespace OSM
{
    public class OSMQuestGiverUI : IPanelElementUI
    {
        public static OSMQuestGiverUI I;
        public static bool Can
        {
            // True only once Awake has run and the component's object still exists; the control
            // checks it before attaching Show.
            get { return (I != null && I.gameObject != null); }
        }

        [SerializeField] private GameObject PanelOSMQuestGiverUI;
        [SerializeField] private GameObject PanelAvailable;
        [SerializeField] private GameObject PanelNotAvailable;

        // Доступен
        public Text Name;
        public Text Description;
        public Text Timer;
        public Text Count;

        public Image CurrentFaceQuestGiver;
        public Image MissionIcon;

        // не доступен
        public Image MissionIcon1;
        public Image MissionIcon2;
        public Text[] RewardText;
        public Text TimerWait;

        public void Show(OSMQuestGiverInfo info)
        {
            this.Active(true);
            // Stops a countdown left running by an earlier wait panel before this one is filled, and
            // detaches the handlers that panel attached, so each redraw leaves at most one of each.
            OSMTimeController.I.StopTimer();
            OSMTimeController.I.TimedEvent -= OnChangeTime;
            OSMTimeController.I.TimerEnd -= OnTimerEnd;
            OSMQuestGiverControl.Change -= Show;

            if (!PanelOSMQuestGiverUI.activeSelf)
            {
                PanelOSMQuestGiverUI.SetActive(true);
            }

            // Если готов, закидываем данные
            if (info.State == OSMQuestGiverState.Ready)
            {
                if (PanelNotAvailable.activeSelf)
                {
                    PanelNotAvailable.SetActive(false);
                }

                if (!PanelAvailable.activeSelf)
                {
                    PanelAvailable.SetActive(true);
                }

                OSMMissionInfo miniMission = info.MissionInfo;

                MissionIcon.sprite = IconsData.GetIconMission((int)miniMission.icon);
                MissionIcon1.sprite = IconsData.GetIconMission((int)miniMission.icon);
                CurrentFaceQuestGiver.sprite = info.FaceImage;

                Name.text = miniMission.Name;
                Description.text = miniMission.Description;

                // A zero target timer means the mission has no time limit, and the label's
                // language follows StaticData.RUL.
                if (miniMission.TargetTimer == TimeSpan.Zero)
                {
                    Timer.text = StaticData.RUL ? "Не ограничено" : "Not limited";
                }
                else
                {
                    Timer.text = miniMission.TargetTimer.ToString();
                }

                Count.text = miniMission.TargetCount.ToString();
                if (miniMission.TypeMission == OSMTypeMission.AutoRace || miniMission.TypeMission == OSMTypeMission.MotoRace)
                {
                    // For races the count shows (Difficulty / 2) + 1 with integer division, so a
                    // difficulty of 5 gives 2 + 1 = 3.
                    Count.text = ((miniMission.Difficulty / 2) + 1).ToString();
                }

                int i = 0;
                Text t;
                // Reward labels are filled in key order, one slot per reward, so two rewards fill
                // RewardText[0] and [1] with "+amount", and the loop below hides the remaining
                // slots.
                foreach (var key in miniMission.Reward.Rewards.Keys)
                {
                    t = RewardText[i++];
                    if (!t.gameObject.activeSelf)
                    {
                        t.gameObject.SetActive(true);
                    }
                    t.text = "+" + (miniMission.Reward.Rewards[key]).ToString();
                }

                for (; i < RewardText.Length; i++)
                {
                    t = RewardText[i];
                    if (RewardText[i].gameObject.activeSelf)
                    {
                        RewardText[i].gameObject.SetActive(false);
                    }
                }

            }
            // если ожидает, закидываем данные
            else if (info.State == OSMQuestGiverState.Wait)
            {
                // Show is redrawn whenever the current giver changes while this panel waits. The next
                // Show or Hide removes this handler.
                OSMQuestGiverControl.Change += Show;

                // Remaining cooldown in ticks is the delay minus the time since BeginTimeDelay, so
                // with a 600 s delay and 250 s elapsed, 350 s remain.
                long ticks = TimeSpan.FromSeconds(info.SecondsDelay).Ticks - (DateTime.UtcNow.Ticks - info.BeginTimeDelay.Ticks);

                // When the cooldown is already over no timer is started, and TimerWait keeps
                // whatever text it had.
                if (ticks > 0)
                {
                    TimeSpan ts = new TimeSpan(ticks);
                    // Drawn once at once so the label is correct before the first timer tick.
                    OnChangeTime(ts);
                    OSMTimeController.I.StartTimer(ts, true);
                    OSMTimeController.I.TimedEvent += OnChangeTime;
                    OSMTimeController.I.TimerEnd += OnTimerEnd;
                }

                OSMMissionInfo minimission = info.MissionInfo;

                MissionIcon2.sprite = IconsData.GetIconMission((int)minimission.icon);

                if (!PanelNotAvailable.activeSelf)
                {
                    PanelNotAvailable.SetActive(true);
                }

                if (PanelAvailable.activeSelf)
                {
                    PanelAvailable.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Detaches both countdown handlers and shows zero time.
        /// </summary>
        private void OnTimerEnd()
        {
            OSMTimeController.I.TimedEvent -= OnChangeTime;
            OSMTimeController.I.TimerEnd -= OnTimerEnd;
            TimerWait.text = OSMTimeController.GetStringFromTimeSpane(TimeSpan.Zero);
        }

        void OnChangeTime(TimeSpan ts)
        {
            TimerWait.text = OSMTimeController.GetStringFromTimeSpane(ts);
        }

        /// <summary>
        /// The countdown and the Change handler are cleaned up only when the not-available panel is
        /// showing, which is the only case where the last Show left them set up.
        /// </summary>
        public void Hide()
        {
            if (PanelNotAvailable.activeSelf)
            {
                OSMTimeController.I.StopTimer();
                OSMQuestGiverControl.Change -= Show;
            }
            if (PanelOSMQuestGiverUI.activeSelf)
            {
                PanelOSMQuestGiverUI.SetActive(false);
            }
            Active(false);
        }

        void Awake()
        {
            // Set in Awake, which runs before Start of objects loaded together, so the control's
            // Start can find the dialog.
            I = this;
        }

        [DoNotRename]
        public void AcceptMission()
        {
            // The control acts first, so the giver starts its mission before the dialog hides.
            OSMQuestGiverControl.AcceptMission();
            Hide();
        }

        [DoNotRename]
        public void CancelMission()
        {
            OSMQuestGiverControl.CancelMission();
            Hide();
        }
    }
}
