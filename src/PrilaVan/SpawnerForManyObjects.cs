/*
 * Calls Spawn on each configured spawner in array order, one per frame, starting the frame after
 * Awake.
 */
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
	public class SpawnerForManyObjects : MonoBehaviour
	{
		[SerializeField]
		private OrderedSpawer[] m_Spawners;

		private void Awake()
		{
			StartCoroutine(SpawnInOrder());
		}

		private IEnumerator SpawnInOrder()
		{
			int i = 0;
			while (i < m_Spawners.Length)
			{
				// The yield comes before each spawn, so an empty array spawns nothing and a
				// three-element array finishes on the third frame.
				yield return null;
				m_Spawners[i].Spawn();
				int num = i + 1;
				i = num;
			}
		}
	}
}
