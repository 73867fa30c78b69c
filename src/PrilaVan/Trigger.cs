/*
 * A waypoint that targets its own transform and activates on any Check call once its conditions
 * hold, or fails when its failure condition does.
 */
using UnityEngine;

namespace PrilaVan
{
    public class Trigger : SimpleWaypoint
    {
        private Transform m_Me;

        private void Awake()
        {
            m_Me = transform;

            InitConditions();
        }

        public override void Check(IData data)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }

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
