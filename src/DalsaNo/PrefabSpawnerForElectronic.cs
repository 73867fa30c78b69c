/*
 * On Awake, spawns the serialized prefab at this object's pose as its child and, if a CarDetails
 * component is present, gives it the model's mesh renderer and copies the model's box collider
 * size here.
 */
using UnityEngine;

namespace DalsaNo
{
    public class PrefabSpawnerForElectronic : MonoBehaviour
    {
        [SerializeField] private GameObject m_Prefab;
        /// <summary>
        /// Used as a child index on the spawned model's root, not as a count.
        /// </summary>
        [SerializeField] private int m_MeshChildCount;

        public PrefabSpawnerForElectronic()
        {
        }

        private void Awake()
        {
            var modelInstance = Instantiate(m_Prefab, transform.position, transform.rotation);
            modelInstance.transform.SetParent(transform);

            var carDetails = GetComponent<CarDetails>();
            if (carDetails != null)
            {
                carDetails.ModelRenderer = modelInstance.transform.GetChild(m_MeshChildCount).GetComponent<MeshRenderer>();
                BoxCollider modelBC = modelInstance.GetComponent<BoxCollider>();
                if(modelBC != null)
                {
                    BoxCollider transformBC = this.transform.GetComponent <BoxCollider>();
                    // Only the size is copied; the center of this collider is left as it was.
                    transformBC.size = modelBC.size;
                }
            }

        }
    }
}
