/*
 * A waypoint for picking up cargo. Its target is set in the inspector, and it activates only for
 * TakeCargoData once its conditions hold.
 */
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Взяти вантаж.
    /// </summary>
    public class TakeCargo : SimpleWaypoint
    {
        [SerializeField] private Transform m_Target;

        private void Awake()
        {
            InitConditions();
        }

        public override void Check(IData data)
        {
            // Failure is checked before the data type, so any input can fail it.
            if (FailedCondition())
            {
                Failed();
                return;
            }

            if (!(data is TakeCargoData takeData)) return;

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
