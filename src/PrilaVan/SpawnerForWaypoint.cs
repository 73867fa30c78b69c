/*
 * Creates one copy of a prefab at the spawner's position and rotation and hands it out through
 * Get. The prefab is loaded from Resources by m_PrefabName when that name is set, and otherwise
 * taken from the m_Prefab reference. By default the copy is parented to the spawner, and it is
 * always activated.
 */
using UnityEngine;

namespace PrilaVan
{
    public class SpawnerForWaypoint : IObjectForWaypoint, INonCopybleScript
    {
        GameObject go;
    
    

        void Awake()
        {
            Spawn();
        }



        [ContextMenu("Spawn")]
        public override void Spawn()
        {
            if (isSpawned == true)
            {
                return;
            }

            isSpawned = true;

            if (!string.IsNullOrEmpty(m_PrefabName))
            {
                go = Instantiate(Resources.Load(m_PrefabName), transform.position, transform.rotation) as GameObject;
            }
            else
            {
                go = Instantiate(m_Prefab, transform.position, transform.rotation);
            }

            if (m_setHowChildForThisGO)
            {
                go.transform.SetParent(transform);
            }

            go.SetActive(true);
        }

        [ContextMenu("Despawn")]
        public override void Despawn()
        {
            if(go == null) { return; }

            Destroy(go);
        }

        public override GameObject Get()
        {
            // Spawning on demand lets other scripts get the instance even before this object's
            // Awake has run.
            Spawn();
            return go;
        }

        [SerializeField] string m_PrefabName;
        [SerializeField] GameObject m_Prefab;
        [SerializeField]  bool m_setHowChildForThisGO = true;
    }
}
