/*
 * On start, points the serialized waypoint's target at the transform of the object that the
 * spawner's Get returns.
 */
using UnityEngine;

namespace PrilaVan
{
    public class GetTargetFromPrefabSpawner : MonoBehaviour
    {
        [SerializeField] private SimpleWaypoint m_Target;
        [SerializeField] private PrefabSpawnerForGetin m_Object;

        private void Start()
        {
            m_Target.SetCostilTarget(m_Object.Get().transform);
        }
    }
}
