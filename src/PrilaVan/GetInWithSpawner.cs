/*
 * A GetIn waypoint whose vehicle comes from a spawner in Start. It can also move itself onto that
 * vehicle's position every frame.
 */
using UnityEngine;

namespace PrilaVan
{
    public class GetInWithSpawner : GetIn
    {
        [SerializeField] private IObjectForWaypoint m_Spawner;

        /// <summary>
        /// Відслідковувати зміну позиції ціля.
        /// </summary>
        [SerializeField] private bool m_DynamicTarget;

        private void Awake()
        {
        }

        private void Start()
        {
            InitConditions();
            SetTarget(m_Spawner.Get().GetComponent<VehicleInfo>());

            // Update only runs when dynamic tracking is on; otherwise the component disables
            // itself after setup.
            enabled = m_DynamicTarget;
        }

        private void Update()
        {
            if (m_DynamicTarget)
            {
                var target = Target();
                if (target != null)
                {
                    transform.position = target.position;
                }
            }
        }
    }
}
