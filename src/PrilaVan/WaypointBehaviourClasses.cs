/*
 * Defines what a character does for each kind of mission waypoint. WrapperWaipointToBehaviour maps
 * a waypoint's exact runtime type to one shared behaviour instance and forwards DoAction to it,
 * ignoring unmapped types. Each behaviour steers the character either on foot through its AI or
 * MissionAI, or in a vehicle through the vehicle's TSTrafficAI, and reports progress by passing
 * data to task.Check. Because each map entry is a single instance, any fields a behaviour keeps
 * are shared by every character that reaches that waypoint type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class ChaseTargetBehaviour : IWaypointBehaviour
    {
        /// <summary>
        /// On foot, a MissionAI is set to Follow and given the target, and without one the generic
        /// AI gets the target. Either way Check receives the character's transform, and the method
        /// returns before reaching the vehicle branch.
        /// </summary>
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (!(m_Character == null) && !(m_Character.GetCarControl == null) && !(m_Character.GO == null))
            {
                if (!m_Character.GetCarControl.CharInVehicle)
                {
                    MissionAI missionAI = m_Character.GetComponent<MissionAI>();
                    if (missionAI)
                    {
                        missionAI.SetBehaviour(MissionAI.TemporaryKostilBehaviour.Follow);
                        missionAI.SetTarget(task.Target());
                    }
                    else
                    {
                        m_Character.AI.SetTarget(task.Target());
                    }
                    task.Check(new ChaseTargetData(m_Character.TF));
                    return;
                }
                // In a vehicle, Check runs on every call, but the traffic AI is retargeted only
                // when it is not already in Chaser mode.
                VehicleInfo vehicleInfo = m_Character.GetCarControl.AAAAAAAAAAAAAApo();
                TSTrafficAI trafficAI = vehicleInfo.GetComponent<TSTrafficAI>();
                task.Check(new ChaseTargetData(m_Character.TF));
                if (trafficAI.behaviorSelector != TSTrafficAI.AIMode.Chaser)
                {
                    trafficAI.SetTarget(task.Target());
                    trafficAI.SetChaseTarget(task.Target());
                    trafficAI.behaviorSelector = TSTrafficAI.AIMode.Chaser;
                }
            }
        }
    }
    public class DestinationBehaviour : IWaypointBehaviour
    {
        private TSTrafficAI traffic_ai;
        private SimpleWaypoint old_task;
        /// <summary>
        /// Reused on every call; its position is overwritten with the character's current position
        /// before each Check.
        /// </summary>
        private DestinationData destination_data = new DestinationData(Vector3.zero);
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            // A different waypoint clears the cached traffic AI, so it is fetched again from the
            // current vehicle.
            if (old_task != task)
            {
                traffic_ai = null;
            }
            if (!m_Character.GetCarControl.CharInVehicle)
            {
                m_Character.AI.SetTarget(task.Target());
                destination_data.m_Position = m_Character.TF.position;
                task.Check(destination_data);
                // Leaving the vehicle drops the cache, so a later vehicle's AI is fetched afresh.
                if (null != traffic_ai)
                {
                    traffic_ai = null;
                }
            }
            else
            {
                VehicleInfo vehicleInfo = m_Character.GetCarControl.AAAAAAAAAAAAAApo();
                if (null == traffic_ai)
                {
                    // The vehicle's traffic AI is switched on if it was off when first fetched.
                    traffic_ai = vehicleInfo.GetComponent<TSTrafficAI>();
                    if(!traffic_ai.enabled)
                    traffic_ai.enabled = true;
                }
                destination_data.m_Position = m_Character.TF.position;
                task.Check(destination_data);
                // Every call resets the next target, target, chase target and Chaser mode to the
                // waypoint's target.
                traffic_ai.NextTarget = task.Target().position;
                traffic_ai.SetTarget(task.Target());
                traffic_ai.SetChaseTarget(task.Target());
                traffic_ai.behaviorSelector = TSTrafficAI.AIMode.Chaser;
            }
        }
    }
    public class GetInBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            // If the character sits in a vehicle other than the target, it is forced out first; if
            // it is already in the target, the exit is skipped.
            if (m_Character.GetCarControl.CharInVehicle && m_Character.GetCarControl.AAAAAAAAAAAAAApo().transform != task.Target())
                m_Character.GetCarControl.AAAAAAAAAAAAAApo().DetailsVehicle.ExitPass(m_Character.gameObject, MotoVisualRemove.Force);

            m_Character.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoj(task.Target().GetComponent<VehicleInfo>(), TypeOfPassengers.NoMatter);
        }
    }
    public class GetOutBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (m_Character.GetCarControl.CharInVehicle)
            {
                VehicleInfo vehicleInfo = m_Character.GetCarControl.AAAAAAAAAAAAAApo();
                // The exit is requested only when the vehicle reports a speed below 10; a faster
                // vehicle, or one without this link, keeps the character inside for this call.
                ILinkToController<CarInputOutputData> ilink = vehicleInfo.GetComponent<ILinkToController<CarInputOutputData>>();
                if(ilink != null)
                if (ilink.GetOutput().speed < 10f)
                    m_Character.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Standart);
            }
        }
    }
    public class KillBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            // Check is called before IsActivated is read. Until activation, a character on foot
            // attacks the target, while one in a vehicle does nothing; after activation, MissionAI
            // stops attacking.
            task.Check(new ChaseTargetData(null));
            if (!task.IsActivated())
            {
                if (!m_Character.GetCarControl.CharInVehicle)
                m_Character.GetComponent<MissionAI>().Attack(task.Target());
            }
            else
            {
                m_Character.GetComponent<MissionAI>().StopAttack();
            }
        }
    }
    public class TriggerBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            // Passes no data to Check and gives the character no other action.
            task.Check(null);
        }
    }
    public class WrapperWaipointToBehaviour
    {
        /// <summary>
        /// Keyed by exact runtime type, filled once in the static constructor and only read
        /// afterwards.
        /// </summary>
        private static Dictionary<Type, IWaypointBehaviour> map;

        static WrapperWaipointToBehaviour()
        {
            Dictionary<Type, IWaypointBehaviour> dictionary = new Dictionary<Type, IWaypointBehaviour>();
            dictionary.Add(typeof(Destination), new DestinationBehaviour());
            dictionary.Add(typeof(GetIn), new GetInBehaviour());
            // Some waypoint types share one instance: GetIn and GetInWithSpawner both map to
            // GetInBehaviour, and ChaseTarget and ChasePlayer both map to ChaseTargetBehaviour.
            dictionary.Add(typeof(GetInWithSpawner), new GetInBehaviour());
            dictionary.Add(typeof(GetInWithSpawnerFast), new GetInBehaviourFast());
            dictionary.Add(typeof(GetOut), new GetOutBehaviour());
            dictionary.Add(typeof(ChaseTarget), new ChaseTargetBehaviour());
            dictionary.Add(typeof(ChasePlayer), new ChaseTargetBehaviour());
            dictionary.Add(typeof(Kill), new KillBehaviour());
            dictionary.Add(typeof(KillWithSpawner), new KillBehaviour());
            dictionary.Add(typeof(Trigger), new TriggerBehaviour());
            map = dictionary;
        }

        public static void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            // Because the lookup uses task.GetType(), a subclass of a listed type finds no entry,
            // and the call does nothing.
            if (map.TryGetValue(task.GetType(), out var behaviour))
            {
                behaviour.DoAction(m_Character, task);
            }
        }
    }
}
