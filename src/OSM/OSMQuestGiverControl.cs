/*
 * Connects quest givers to the quest-giver dialog through static members. The first giver entered
 * while the state is Exit becomes Current and is passed to Entered, which Start points at
 * OSMQuestGiverUI.Show. Accepting or cancelling sets the state back to Exit so another entry can
 * register, and OffViewAllQuestGivers tells every subscribed giver view to hide or show. OnDestroy
 * clears all static events and Current.
 */
using System;
using UnityEngine;

namespace OSM
{
    public class OSMQuestGiverControl : MonoBehaviour
    {
        public static event Action<OSMQuestGiverInfo> Change;
        public static event Action<bool> OffViewAllQuestGivers;


        static OSMQuestGiver Current;
        static OSMQuestGiverControlState state;

        void Start()
        {
            if (OSMQuestGiverUI.Can)
            {
                // Setting the event to null first drops any earlier subscribers, leaving Show as
                // the only one.
                Entered = null;
                Entered += OSMQuestGiverUI.I.Show;
            }
        }

        private void OnDestroy()
        {
            Change = null;
            Entered = null;
            Current = null;
            OffViewAllQuestGivers = null;
            // Resetting to Exit lets the next entry register after this control is recreated.
            state = OSMQuestGiverControlState.Exit;
        }

        public static event System.Action<OSMQuestGiverInfo> Entered;

        public static bool m_GetCurrentQuestGiver(ref OSMQuestGiverInfo Info)
        {
            if (Current != null)
            {
                Info = Current.Info;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Метод, который принимает миссию.
        /// </summary>
        public static void AcceptMission()
        {
            state = OSMQuestGiverControlState.Exit;
            // Needs Current to have been set by an earlier entry.
            Current.m_BeginMission();
            if (OffViewAllQuestGivers != null) OffViewAllQuestGivers(false);
        }

        /// <summary>
        /// Метод, который отменяет миссию.
        /// </summary>
        public static void CancelMission()
        {
            state = OSMQuestGiverControlState.Exit;
            if (OffViewAllQuestGivers != null) OffViewAllQuestGivers(true);
        }

        public static void Refresh()
        {
            OSMMissionControl.CancelMission();
            if (OffViewAllQuestGivers != null) OffViewAllQuestGivers(true);
        }

        public static void m_QuestGiverExited()
        {
            if (OffViewAllQuestGivers != null) OffViewAllQuestGivers(false);
        }

        /// <summary>
        /// QuestGiver? рассылает всем ивент "вхождения" в свою область
        /// </summary>
        /// <param name="owner"></param>
        public static void m_QuestGiverEntered(OSMQuestGiver owner)
        {
            // Entries made while a dialog is pending, with the state at Enter, are ignored until
            // accept or cancel resets it to Exit.
            if (state == OSMQuestGiverControlState.Exit)
            {
                state = OSMQuestGiverControlState.Enter;
                Current = owner;
                if (Entered != null) Entered(owner.Info);
            }
        }

        public static void m_Change(OSMQuestGiver owner)
        {
            // Only changes from the current giver are forwarded to the dialog.
            if (Change != null && owner == Current) Change(owner.Info);
        }
    }
}
