/*
 * A Kill waypoint whose target and ILife are taken from the spawner's object in Start rather than
 * in Awake.
 */
using UnityEngine;

namespace PrilaVan
{
    public class KillWithSpawner : Kill
    {
        [SerializeField] private IObjectForWaypoint m_Spawner;

        private void Awake()
        {
        }

        private void Start()
        {
            m_Lifer = m_Spawner.Get().GetComponent<ILife>();
            SetCostilTarget(m_Spawner.Get().transform);
            InitConditions();
        }
    }
}
