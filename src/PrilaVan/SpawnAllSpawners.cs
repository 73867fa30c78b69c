/*
 * Calls Spawn or Despawn on every active IObjectForWaypoint in this hierarchy, including this
 * object. A flag makes each action run once until the other one is called.
 */
using UnityEngine;

namespace PrilaVan
{
	public class SpawnAllSpawners : MonoBehaviour
	{
		bool isSpawned;

		[ContextMenu("Spawn")]
		public void Spawn()
		{
			if (!isSpawned)
			{
				IObjectForWaypoint[] m_GameobjectsForWaypoints = gameObject.GetComponentsInChildren<IObjectForWaypoint>();
				foreach (IObjectForWaypoint obj in m_GameobjectsForWaypoints)
				{
					obj.Spawn();
				}
				isSpawned = true;
			}
		}

		[ContextMenu("Despawn")]
		public void Despawn()
		{
			if (isSpawned)
			{
				IObjectForWaypoint[] m_GameobjectsForWaypoints = gameObject.GetComponentsInChildren<IObjectForWaypoint>();
				foreach (IObjectForWaypoint obj in m_GameobjectsForWaypoints)
				{
					obj.Despawn();
				}

				isSpawned = false;
			}
		}


		[ContextMenu("DespawnForceChildren")]
		public void DespawnForceChildren()
		{
			// Destroys the first child of each object immediately, without checking the flag, then
			// marks everything as not spawned. DestroyImmediate also works in edit mode from the
			// context menu.
			IObjectForWaypoint[] m_GameobjectsForWaypoints = GetComponentsInChildren<IObjectForWaypoint>();
			foreach (IObjectForWaypoint obj in m_GameobjectsForWaypoints)
			{
				if(obj.transform.childCount > 0)
				{
					DestroyImmediate(obj.transform.GetChild(0).gameObject);
				}
			}

			isSpawned = false;
		}
	}
}
