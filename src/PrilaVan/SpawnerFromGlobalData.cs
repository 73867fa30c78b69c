/*
 * Supplies a GameObject looked up by its serialized ID in an injected key source; Get returns null
 * until SetInstanceGO provides that source.
 */
using UnityEngine;

namespace PrilaVan
{
    public class SpawnerFromGlobalData : MonoBehaviour , IInstanceGetObject<GameObject>
    {
        [SerializeField] private int ID;
        private IGetObjectByKey<int, GameObject> m_GD;

        public void SetInstanceGO(IGetObjectByKey<int , GameObject> val)
        {
            m_GD = val;
        }

        public GameObject Get()
        {
            GameObject result = null;
            bool flag = m_GD != null && m_GD.Get(ID, out result);
            return result;
        }
    }
}
