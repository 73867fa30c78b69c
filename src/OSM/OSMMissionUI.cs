/*
 * Drives the in-game mission HUD from the static mission-control events. It subscribes in Start
 * and unsubscribes in OnDestroy. When a mission starts it configures and shows the panel, on each
 * update it refreshes the count and timer text and sliders, and on fail, cancel or complete it
 * hides the panel. Auto and moto race missions are not shown by this panel at start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Obfuscator.Attribute;

namespace OSM
{
    public class OSMMissionUI : MonoBehaviour
    {
        [SerializeField] private GameObject PanelOSMMissionUI;
        [SerializeField] private GameObject InfoButton;
        [SerializeField] private GameObject InfoPanel;
        [SerializeField] private Text Timer;
        [SerializeField] private Text Count;
        [SerializeField] private Text AddInfo;
        [SerializeField] private Slider ProgressTimer;
        [SerializeField] private Slider ProgressCount;
        [SerializeField] private Image IconMission;
        [SerializeField] private float TimeToHideInfoPanel;


        public void m_Move(OSMMissionInfo Info)
        {
            // Builds text such as "3 / 10" with the shared builder, and the following Remove
            // empties it so the next update starts from nothing.
            Count.text = sb.Append(Info.CurrentCount).Append(" / ").Append(Info.TargetCount).ToString();
            sb.Remove(0, sb.Length);

            // The cast to float before dividing gives a fraction, so 3 of 10 becomes 0.3 rather
            // than integer 0.
            ProgressCount.value = (float)Info.CurrentCount / Info.TargetCount;

            if (Info.TypeMissionMod == OSMTypeMissionMod.Timed)
            {
                Timer.text = OSMTimeController.GetStringFromTimeSpane(Info.CurrentTimer);
                // The timer fill is a ratio of ticks, so a current timer of 30 s against a 120 s
                // target gives 0.25.
                ProgressTimer.value = (float)Info.CurrentTimer.Ticks / Info.TargetTimer.Ticks;
            }
        }

        private void Start()
        {
            OSMMissionControl.MissionStart += m_MissionStart;
            OSMMissionControl.MissionUpdate += m_Move;
            OSMMissionControl.MissionFail += E_MissionFail;
            // Cancel is routed to the same handler as fail, and both just hide the panel.
            OSMMissionControl.MissionCancel += E_MissionFail;
            OSMMissionControl.MissionComplete += m_MissionComplete;
        }

        private void OnDestroy()
        {
            OSMMissionControl.MissionStart -= m_MissionStart;
            OSMMissionControl.MissionUpdate -= m_Move;
            OSMMissionControl.MissionFail -= E_MissionFail;
            OSMMissionControl.MissionCancel -= E_MissionFail;
            OSMMissionControl.MissionComplete -= m_MissionComplete;
        }

        private void E_MissionFail()
        {
            Active(false);
        }

        private void m_MissionComplete(OSMMissionInfo obj)
        {
            Active(false);
        }

        private void m_MissionStart(OSMMissionInfo info)
        {
            if (info.TypeMission != OSMTypeMission.AutoRace && info.TypeMission != OSMTypeMission.MotoRace)
            {
                bool isTimed = (info.TypeMissionMod == OSMTypeMissionMod.Timed);

                Timer.gameObject.SetActive(isTimed);
                ProgressTimer.gameObject.SetActive(isTimed);

                // Targets[0] shows the mission icon only for missions with a target, while
                // Targets[1] follows the timed flag like the timer widgets.
                Targets[0].gameObject.SetActive((info.IsTarget));
                Targets[0].sprite = IconsData.GetIconMission((int)info.icon);
                Targets[1].gameObject.SetActive(isTimed);

                IconMission.sprite = IconsData.GetIconMission((int)info.icon);

                AddInfo.text = info.AddInfo;

                // Opens the info panel, which hides the info button, before the whole HUD is made
                // visible.
                ShowInfo(true);
                Active(true);
            }
        }

        [DoNotRename]
        public void Active(bool state)
        {
            PanelOSMMissionUI.SetActive(state);
        }

        [DoNotRename]
        public void ShowInfo(bool state)
        {
            // The info button and the info panel are always set to opposite states.
            InfoButton.SetActive(!state);
            InfoPanel.SetActive(state);
        }

        IEnumerator showInfoPanel(float time)
        {
            yield return new WaitForSeconds(time);
            ShowInfo(false);
        }

        [SerializeField] private Image[] Targets;

        StringBuilder sb = new StringBuilder();
    }
}
