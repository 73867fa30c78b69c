/*
 * Instantiates its prefab at this object's position and rotation in Awake. With m_SetParentNull it
 * detaches the instance, which stays in the world at that pose. Get returns the instance, or null
 * if there was no prefab.
 */
using UnityEngine;

namespace PrilaVan
{
	public class SimplePrefabSpawner : MonoBehaviour
	{
		private GameObject go;
		[SerializeField] GameObject m_Prefab;
		[SerializeField] bool m_SetParentNull;

		public GameObject Get()
		{
			return go;
		}

		void Awake()
		{
			if(m_Prefab != null)
			{
				go = Instantiate(m_Prefab, transform.position, transform.rotation);
				go.transform.SetParent(transform);
			}

			if(go != null && m_SetParentNull)
			{
				go.transform.SetParent(null);
			}
		}
	}
}
