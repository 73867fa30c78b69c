/*
 * Base component for waypoint missions, where m_Tasks is an ordered queue whose head is the
 * current target. EndInit must run first: it adds the completion handler, hooks Check to the
 * head's OnActivation, builds m_CheckTimer from the head's Timer() and points the checkpoint arrow
 * at it. Each activation runs Check, which moves the head to the completed lists and hooks up the
 * next one, or raises OnCompleteMission(true) once the queue is empty. UncompleteLLMissions and
 * UncompleteImp step back by pushing the latest completed or important waypoint onto the head
 * again. The six static strings are shared by every mission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class IMission : MonoBehaviour
    {
        /// <summary>
        /// Shared by all missions and their subclasses; written only by the static SetText and
        /// SetText1 methods below.
        /// </summary>
        protected static string Z;
        protected static string Z_a;
        protected static string Z_y;
        protected static string Z_om;
        protected static string Tommy;
        protected static string Mortinas_a;

        [SerializeField] protected List<SimpleWaypoint> m_Tasks;
        [SerializeField] protected List<SimpleWaypoint> m_HiddenTasks;
        [SerializeField] private bool m_VisibleWaypoints = true;
        [SerializeField] private bool m_IsDebug = true;
        [SerializeField] private bool m_HideInactiveWaipoints;
        [SerializeField] private bool m_KickPlayerFromVehicleOnComplete = true;
        [SerializeField] protected int m_Part;

        public bool KickPlayerFromVehicleOnComplete
        {
            get { return m_KickPlayerFromVehicleOnComplete; }
        }

        public Action<bool> OnCompleteMission;
        public Action<GameObject> OnMissionFailed;

        protected Action OnTargetComplete;

        /// <summary>
        /// Every finished waypoint in completion order; UncompleteLLMissions restores from its end.
        /// </summary>
        protected List<SimpleWaypoint> m_ComleteTasks = new List<SimpleWaypoint>(10);
        /// <summary>
        /// Only finished waypoints whose IsImportant() was true; UncompleteImp restores from its
        /// end.
        /// </summary>
        protected List<SimpleWaypoint> m_ImportantTasks = new List<SimpleWaypoint>();

        protected bool IsMissionEnd;
        protected MasterTimer m_CheckTimer;

        protected void AbleGetTank(bool obj)
        {
            HelperForMission.AbleGetTank(obj);
        }

        public void AbleDebug(bool setDebug)
        {
            m_IsDebug = setDebug;
        }

        public static void SetText(string s1, string s2, string s3, string s4)
        {
            Z = s1;
            Z_a = s2;
            Z_y = s3;
            Z_om = s4;
        }

        public static void SetText(string s1)
        {
            Tommy = s1;
        }

        public static void SetText1(string s1)
        {
            Mortinas_a = s1;
        }

        protected void TooltipShow(bool setUpTooltip = false, string tooltip = null)
        {
            HelperForMission.TooltipShow(setUpTooltip, tooltip);
        }

        protected virtual bool CheckSpecial()
        {
            return false;
        }

        public SimpleWaypoint GetCurrentTask()
        {
            if (m_Tasks.Count <= 0)
            {
                return null;
            }

            return m_Tasks[0];
        }

        /// <summary>
        /// Runs through the head waypoint's OnActivation. OnCompleteMission is invoked without a
        /// null test, so EndInit, which adds a handler to it before anything else, has to have run
        /// first.
        /// </summary>
        public void Check()
        {
            if (!CheckMissionStage())
            {
                OnCompleteMission(true);
                return;
            }

            RemoveCurrentWaypoint();

            // Checked again after removal, so finishing the last waypoint completes the mission
            // instead of wiring up a head that doesn't exist.
            if (!CheckMissionStage())
            {
                OnCompleteMission(true);
                return;
            }

            AddNextWaypoint();
        }

        private bool CheckMissionStage()
        {
            bool hasCommon = m_Tasks.Count > 0;

            return hasCommon;
        }

        private void AddNextWaypoint()
        {
            RetriveWaypoint();

            if (m_HideInactiveWaipoints)
            {
                var visibilityMap = m_Tasks[0].GetComponent<IMissionMapObject>();
                if (visibilityMap != null)
                {
                    visibilityMap.EnableMap();
                }
            }

            // Only the new head is subscribed here, so waypoints further down the queue can't
            // advance the mission out of order.
            m_Tasks[0].OnActivation += Check;
            m_CheckTimer = new MasterTimer(m_Tasks[0].Timer(), m_Tasks[0].Timer());

            // Lets subclasses react each time a new head becomes current.
            if (OnTargetComplete != null)
            {
                OnTargetComplete();
            }
        }

        private void RemoveCurrentWaypoint()
        {
            // Index 0 is assumed present; Check calls this only after confirming m_Tasks is
            // non-empty.
            var waypoint = m_Tasks[0];
            m_ComleteTasks.Add(waypoint);

            if (waypoint.IsImportant())
            {
                m_ImportantTasks.Add(waypoint);
            }

            if (m_HideInactiveWaipoints)
            {
                var visibilityMap = m_Tasks[0].GetComponent<IMissionMapObject>();
                if (visibilityMap != null)
                {
                    visibilityMap.DisableMap();
                }
            }

            m_Tasks.RemoveAt(0);
        }

        private void UncompleteTasks(List<SimpleWaypoint> tasks)
        {
            // Nothing happens unless there is a finished waypoint to restore and a current head to
            // displace.
            if (tasks.Count > 0 && m_Tasks.Count > 0)
            {
                ResetLocalWaypoint();
                // The displaced head stops triggering Check and stays in the queue at index 1.
                m_Tasks[0].OnActivation -= Check;

                if (m_HideInactiveWaipoints)
                {
                    var visibilityMap = m_Tasks[0].GetComponent<IMissionMapObject>();
                    if (visibilityMap != null)
                    {
                        visibilityMap.DisableMap();
                    }
                }

                var lastComplete = tasks[tasks.Count - 1];
                tasks.RemoveAt(tasks.Count - 1);
                lastComplete.SetActivateToFalse();
                // The restored waypoint becomes the current task again; for example, completed
                // [A,B] with queue [C,D] becomes completed [A] and queue [B,C,D].
                m_Tasks.Insert(0, lastComplete);

                if (m_HideInactiveWaipoints)
                {
                    var visibilityMap = m_Tasks[0].GetComponent<IMissionMapObject>();
                    if (visibilityMap != null)
                    {
                        visibilityMap.EnableMap();
                    }
                }

                RetriveWaypoint();
                m_CheckTimer = new MasterTimer(m_Tasks[0].Timer(), m_Tasks[0].Timer());
            }
        }

        public void UncompleteLLMissions()
        {
            UncompleteTasks(m_ComleteTasks);
        }

        public void UncompleteImp()
        {
            UncompleteTasks(m_ImportantTasks);
        }

        /// <summary>
        /// Clears the arrow's targets, then adds the head's target unless the head is listed in
        /// m_HiddenTasks; with m_VisibleWaypoints off the arrow is never touched.
        /// </summary>
        public void RetriveWaypoint()
        {
            ResetLocalWaypoint();

            if (!m_VisibleWaypoints)
            {
                return;
            }

            var currentLL = GetCurrentTask();

            if (currentLL == null)
            {
                return;
            }

            // Reduces to: there are no hidden tasks, or the current task isn't one of them.
            if ((m_HiddenTasks.Count <= 0) ||
                (
                    (m_HiddenTasks.Count > 0) &&
                    (
                        m_HiddenTasks.FindIndex((SimpleWaypoint ll) =>
                        {
                            return (ll == currentLL);
                        })) == -1)
                )
            {
                CheckPointArrow.Instance.AddTarget(currentLL.Target());
            }
        }

        public void ResetLocalWaypoint()
        {
            if (!m_VisibleWaypoints)
            {
                return;
            }

            CheckPointArrow.Instance.ResetTargets();
        }

        public void EndInit()
        {
            OnCompleteMission += b => { IsMissionEnd = true; };

            if (m_Tasks.Count <= 0)
            {
                return;
            }

            m_Tasks[0].OnActivation += Check;

            m_CheckTimer = new MasterTimer(m_Tasks[0].Timer(), m_Tasks[0].Timer());

            RetriveWaypoint();

            if (m_HideInactiveWaipoints)
            {
                // Starts at 1, so every waypoint but the head has its map object hidden, and then
                // the head's is shown.
                for (int i = 1; i < m_Tasks.Count; i++)
                {
                    var visibilityMap = m_Tasks[i].GetComponent<IMissionMapObject>();
                    if (visibilityMap != null)
                    {
                        visibilityMap.DisableMap();
                    }
                }

                if (m_Tasks.Count > 0)
                {
                    var visibilityMap = m_Tasks[0].GetComponent<IMissionMapObject>();
                    if (visibilityMap != null)
                    {
                        visibilityMap.EnableMap();
                    }
                }
            }
        }
    }
}
