/*
 * A waypoint completed by entering a trigger zone. Awake resolves the zone and picks the transform
 * to report as target, OnEnable subscribes to the zone's Enter event, and each entry calls Check
 * with a cached DestinationTriggerZoneData so the type test passes.
 */
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Waypoint, що відстежує перетин певної зони.
    /// </summary>
    public class DestinationTriggerZone : SimpleWaypoint
    {
        [SerializeField] private TriggerZone m_Zone;
        [SerializeField] private bool IsTargetTriggerZone = true;

        private DestinationTriggerZoneData m_Data;

        private Transform m_Me;

        private void Awake()
        {
            if (m_Zone == null)
            {
                // Falls back to the first TriggerZone among the children, inactive ones included.
                m_Zone = GetComponentInChildren<TriggerZone>(true);
            }

            // Chooses whether Target reports the zone's transform or this object's own.
            if (IsTargetTriggerZone)
            {
                m_Me = m_Zone.transform;
            }
            else
            {
                m_Me = transform;
            }

            m_Data = new DestinationTriggerZoneData();
            InitConditions();
        }

        private void OnEnable()
        {
            // Awake runs before OnEnable, so m_Zone is already resolved when subscribing here.
            m_Zone.Enter += M_Zone_Enter;
        }

        private void OnDisable()
        {
            m_Zone.Enter -= M_Zone_Enter;
        }

        private void M_Zone_Enter()
        {
            Check(m_Data);
        }

        public override void Check(IData data)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }

            if (!(data is DestinationTriggerZoneData zoneData)) return;

            if (Condition())
            {
                Acivate();
            }
        }

        public override Transform Target()
        {
            return m_Me;
        }
    }
}
