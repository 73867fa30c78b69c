/*
 * Drives a spawned vehicle through the mission's task list. Start fetches the car from the
 * spawner, hooks each task's activation to switch the car controller to AI, and then calls
 * EndInit. Each frame, when the current task is a Destination, Update reports the car's position
 * to it and points the traffic AI at the task's target unless the AI is already in GoTarget or
 * FollowPath mode. Once GetCurrentTask returns null, accelarationBrake is set to 999999.
 */
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Это скрипт машины, и на неё висят задачи для ботов в машине
    /// </summary>
    public class BotCarMission : IMission
    {
        [SerializeField] SpawnerForWaypoint m_Prefab;
        VehicleInfo m_Veh;
        GtaStyleCarController gta;

        protected void Start()
        {
            m_Veh = m_Prefab.Get().GetComponent<VehicleInfo>();

            for (int i = 0; i < m_Tasks.Count; i++)
            {
                m_Tasks[i].OnActivation += StartDriving;
            }

            gta = m_Veh.GetComponent<GtaStyleCarController>();

            EndInit();
        }

        void StartDriving()
        {
            gta.SetAIController(true);
        }

        DestinationData vehDestination = new DestinationData();

        void Update()
        {
            var currentwaypoint = GetCurrentTask();




            if (currentwaypoint as Destination)
            {
                var cc = m_Veh.GetComponent<TSTrafficAI>();

                currentwaypoint.Check(vehDestination.SetPosition(m_Veh.TF.position));

                //ставим цель для водителя, заглушка

                if (cc.behaviorSelector != TSTrafficAI.AIMode.GoTarget &&
                    cc.behaviorSelector != TSTrafficAI.AIMode.FollowPath)
                {
                    cc.NextTarget = currentwaypoint.Target().position;

                    cc.SetTarget(currentwaypoint.Target());
                    cc.SetStopByDistanceToDest(currentwaypoint.Target());

                    cc.behaviorSelector = TSTrafficAI.AIMode.GoTarget;
                }

            }

            if (currentwaypoint == null)
            {
                gta.accelarationBrake = 999999;
            }

        }
    }




}
