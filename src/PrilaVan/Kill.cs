/*
 * A waypoint that activates once its target's ILife reports it is no longer alive, tested whenever
 * Check is called.
 */
using UnityEngine;

namespace PrilaVan
{
    public class Kill : SimpleWaypoint
    {
        [SerializeField] private Transform m_Target;

        protected ILife m_Lifer;

        private void Awake()
        {
            m_Lifer = m_Target.GetComponent<ILife>();
            InitConditions();
        }

        public override void SetCostilTarget(Transform target)
        {
            m_Target = target;
        }

        public override void Check(IData data)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }

            // There is no data type filter here, so any Check call can complete the kill if the
            // conditions also hold.
            if (Condition() && !m_Lifer.Lived)
            {
                Acivate();
            }
        }

        public override Transform Target()
        {
            return m_Target;
        }
    }
}
