/*
 * A waypoint that follows an assignable Transform. Target returns whatever was last set through
 * SetCostilTarget or in the inspector, and Check activates it only for ChaseTargetData once its
 * conditions hold.
 */
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Waypoint, що відстежує певний Transform.
    /// </summary>
    public class ChaseTarget : SimpleWaypoint
    {
        [SerializeField] private Transform m_Target;

        private void Awake()
        {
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

            // Other data types are ignored here, after the failure check has already run.
            if (!(data is ChaseTargetData chaseData)) return;

            if (Condition())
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
