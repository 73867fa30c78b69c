/*
 * Singleton spawner that keeps a list of free spawn-point indices and places a random pickup
 * prefab at a random free point. Each spawned pickup is tagged with its index and hands it back
 * through FreeSpawnPoint when collected. Start fills the level to basePickups, then Update tries
 * one more spawn every spawnInterval seconds, never exceeding capPickups.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BonusPickup
{
	public class BonusSpawner : MonoBehaviour
	{
		public static BonusSpawner I;

		[System.NonSerialized]
		[HideInInspector]
		public int currentPickups;

		// Points to spawn new pickup in level
		[HideInInspector]
		[SerializeField]
		private Vector3[] spawnpoints;

		List<int> freePoints;

		float curTime;

		[SerializeField]
		private GameObject[] prefabPickups;
	
		[SerializeField]
		private int basePickups = 3;

		[SerializeField]
		private int capPickups = 15;

		[SerializeField]
		private int spawnInterval = 45;

		public bool canSpawnByTime = true;

		void Awake()
		{
			if(I != null)
			{
				// A second spawner, or one with no prefabs or no points, removes itself before
				// Start can use the empty arrays.
				Destroy(this);
				return;
			}
			I = this;
			if(prefabPickups.Length == 0)
			{
				Destroy(this,0);
				return;
			}
			if(spawnpoints.Length == 0)
			{
				Destroy(this,0);
				return;
			}
		}
		
		void Start () 
		{
			// The cap cannot exceed the number of points, so a cap of 15 with 10 points becomes
			// 10. Base is then clamped to that cap, which lets the fill loop below finish.
			capPickups = Mathf.Clamp(capPickups, 0, spawnpoints.Length);
			basePickups = Mathf.Clamp(basePickups, 0, capPickups);

			freePoints = new List<int>(spawnpoints.Length);

			for(int i = 0; i < spawnpoints.Length; i++)
			{
				freePoints.Add(i);
			}

			while(currentPickups < basePickups)
			{
				SpawnNew();
			}
			curTime = Time.time + spawnInterval;
		}

		void SpawnNew()
		{
			if(currentPickups < capPickups)
			{
				int r = Random.Range(0,freePoints.Count);
				int i = freePoints[r];
				int t = Random.Range(0,prefabPickups.Length);
				Vector3 pos = spawnpoints[i];
				// The stored height is replaced by the terrain height at that spot plus one unit.
				pos.y = ControllerTerrain.SampleHeight(ref pos) + 1f;
				prefabPickups[t].Spawn(pos, TransEx.RotZero, null).GetComponent<BonusPickup>().Set(i);
				// Removal is by list position r, not by point index i.
				freePoints.RemoveAt(r);
				++currentPickups;
			}
		}

		public void FreeSpawnPoint(int id)
		{
			if(id < 0 || id > spawnpoints.Length )return;
			freePoints.Add(id);
			--currentPickups;
		}

		void Update()
		{
			float t = Time.time;
			if(curTime < t)
			{
				// The next deadline is set even while timed spawning is off, so re-enabling it
				// waits for a full interval.
				curTime = t + spawnInterval;
				if(canSpawnByTime)
					SpawnNew();
			}
		}
	}
}
