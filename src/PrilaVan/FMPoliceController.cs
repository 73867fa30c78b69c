/*
 * Keeps a pool of police or army walkers around the object the player controls, scaled to the
 * crime level. Update runs two timed passes. One despawns dead or distant walkers and spawns one
 * new walker on a lane point in a ring around the target, capped by a count derived from the crime
 * level. The other runs while the level lies between m_ActionStar and m_EndActionStar: it sets
 * each walker's aggression and combat target by distance and tells the police controller whether
 * any walker is close. Each controller registers itself in a static table by its Type, which the
 * static methods use to despawn or pause all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
	public class FMPoliceController : MonoBehaviour
	{

		public enum PoliceWalkerType
		{
			Police = 0,
			Army = 1
		}
		[SerializeField]
		private PoliceWalkerType Type;

		[SerializeField]
		private List<GameObject> m_PolicePrefabs;
		[SerializeField]
		private ControllerMiscPolice m_PoliceController;
		[SerializeField]
		private int m_ActionStar;
		[SerializeField]
		private int m_EndActionStar;

		[SerializeField]
		private int m_SpeedPoliceStar = 5;
		[SerializeField]
		private int m_MaxPolicemansNumber = 3;
		[SerializeField]
		private float m_DevideByStarts = 1f;

		[SerializeField]
		private bool m_IsSpawningOnDistance = true;
		[SerializeField]
		private bool m_IsDespawningOnDistance = true;
		[SerializeField]
		private float m_MinRadiusSpawn = 30f;
		[SerializeField]
		private float m_MaxRadiusSpawn = 40f;
		[SerializeField]
		private float m_RadiusDespawn = 85f;

		private MasterTimer mtCheckStar = new MasterTimer(0f, 1.0f, 1.0f);
		/// <summary>
		/// Paces the spawn and despawn pass; Update resets it explicitly after each pass.
		/// </summary>
		private MasterTimer mtSpawnDespawn = new MasterTimer(0f, 1.0f, 1.0f);

		private WalkerController m_WalkerController;
		private PoliceCrimeRating m_Crime;

		/// <summary>
		/// Maximum number of police allowed on scene.
		/// </summary>
		private int m_PoliceCount = 50;
		private int m_OldStarLevel;
		/// <summary>
		/// Crime level seen at the last star check. It starts at -1, so a first out-of-range check
		/// at any other level clears the walkers' targets.
		/// </summary>
		private int m_LastStars = -1;
		/// <summary>
		/// Pool for policemen.
		/// </summary>
		private ObjectPoolGeneric<WalkerController> m_Pool;
		/// <summary>
		/// Cache variable.
		/// </summary>
		private MetaLanesController mlc;
		/// <summary>
		/// Cached spawn points; CollectSpawnPoints refills the list only once it is empty, and each
		/// spawn removes the point it used.
		/// </summary>
		private List<WalkerDirectionInfo> m_PossiblePoints;

		/// <summary>
		/// Gets main target, the object the player currently controls.
		/// </summary>
		/// <value>The main target.</value>
		public Transform MainTarget
		{
			get
			{
				return Player.CurrentObjectPlayerControl;
			}
		}
		public ControllerMiscPolice PoliceCntrl
		{
			get { return m_PoliceController; }
			set { m_PoliceController = value; }
		}

		public GameObject SpawnPolicemanObject()
		{
			return SpawnPoliceman().gameObject;
		}

		/// <summary>
		/// Takes a walker from the pool, marks it as a cop (and as army for the Army type) and arms
		/// it. Up to crime level 2 it gets a G_17; above that, rand.Next(2) picks one of two other
		/// weapons with equal odds. Needs m_Crime, which is set in Start.
		/// </summary>
		public WalkerController SpawnPoliceman()
		{
			WalkerController policemanObject = m_Pool.Spawn(true);
			NPC_HumanAI_Townspeople npc = policemanObject.GetComponent<NPC_HumanAI_Townspeople>();
			WeaponsKinds kind = WeaponsKinds.G_17;
			if (m_Crime.Level > 2)
			{
				if (MasterScript.rand.Next(2) == 0)
					kind = WeaponsKinds.M_2004;
				else
					kind = WeaponsKinds.Stack_1798;
			}
			if (npc != null)
			{
				npc.IsCop = true;
				if (Type == PoliceWalkerType.Army)
				{
					npc.IsArmy = true;
				}
				npc.EquipWeapon(kind);
			}
			return policemanObject;
		}

		/// <summary>
		/// Returns null when the active count has reached the cap from UpdatePoliceCount or no ring
		/// point exists, unless force is set. A forced walker is returned without being activated
		/// on any lane point.
		/// </summary>
		public GameObject SpawnPolicemanNearTarget(bool force = false)
		{
			UpdatePoliceCount();
			if (m_Pool.ActiveCount >= m_PoliceCount && !force)
			{
				return null;
			}
			int listSize = CollectSpawnPoints(MainTarget.position, ref m_PossiblePoints);
			if (listSize == 0 && !force)
			{
				return null;
			}
			WalkerController walk = SpawnPoliceman();


			if (!force)
			{
				int rnd = Random.Range(0, listSize);
				if (rnd >= 0 && rnd < m_PossiblePoints.Count)
				{
					WalkerDirectionInfo pp = m_PossiblePoints[rnd];
					walk.Activate(pp);
					m_PossiblePoints.RemoveAt(rnd);
				}
			}

			return walk.gameObject;
		}

		private void Awake()
		{
			// Registers under Type; a second controller of the same Type makes Dictionary.Add
			// throw.
			m_Pool = new ObjectPoolGeneric<WalkerController>(m_PolicePrefabs, 15);
			controllers.Add((int)Type, this);
		}
		private void OnDestroy()
		{
			controllers.Remove((int)Type);
		}

		/// <summary>
		/// true resumes spawning and keeps current walkers; false stops spawning and despawns every
		/// active walker. Despawning by distance is unaffected.
		/// </summary>
		public void Active(bool active)
		{
			m_IsSpawningOnDistance = active;
			DespawnActive(active);
		}

		/// <summary>
		/// m_Crime is taken here, so a spawn before Start would find it unset.
		/// </summary>
		private void Start()
		{
			m_Crime = m_PoliceController.CrimeRating;
			mlc = MetaLanesController.I;
		}

		public void DespawnAll()
		{
			m_Pool.DespawnAll();
		}

		private static Dictionary<int, FMPoliceController> controllers = new Dictionary<int, FMPoliceController>(3);
		public static void DespawnAllControllers()
		{
			if (controllers == null || controllers.Count == 0)
			{
				return;
			}
			foreach (FMPoliceController fm in controllers.Values)
			{
				fm.DespawnAll();
			}
		}

		public bool SpawnStop { get; set; }
		#region Private Functions

		/// <summary>
		/// Update returns at once while SpawnStop is set, halting spawning, despawning and the
		/// aggro pass.
		/// </summary>
		public static void SetSpawnStopAll(bool stop)
		{
			foreach (FMPoliceController fm in controllers.Values)
			{
				fm.SpawnStop = stop;
			}
		}

		/// <summary>
		/// Returns false for a null walker or a type with no registered controller; otherwise it
		/// returns the pool's Despawn result.
		/// </summary>
		public static bool DespawnPoliceman(PoliceWalkerType type, WalkerController policeman)
		{
			bool res = false;
			if (policeman == null)
			{
				return res;
			}
			res = controllers.ContainsKey((int)type);
			if (res)
			{
				res = controllers[((int)type)].m_Pool.Despawn(policeman);
			}


			return res;
		}

		/// <summary>
		/// sqrDistance is squared. Under 22500 (150 units) the walker gets 300 aggression points,
		/// otherwise it is sent back to FreedomState. Only under 625 (25 units) is the controlled
		/// object its combat target; beyond that the target is cleared.
		/// </summary>
		private void UpdatePolicemanAggro(WalkerController policeman, float sqrDistance)
		{
			CharacterInfo chInfo = policeman.Character;
			if (chInfo.NPC_AI != null && chInfo.NPC_AI.fightHandler != null && chInfo.NPC_AI.fightHandler.points != null)
			{
				if (sqrDistance < 22500f)
				{
					chInfo.NPC_AI.fightHandler.points.agroSomething = 300;
					chInfo.NPC_AI.fightHandler.points.AddPoint(AI_NPC_AgroPoints.Agro_Something);
				}
				else
				{
					chInfo.NPC_AI.taskManager.SetTask(AI_NPC_States.FreedomState, 1, true);
				}
			}
			if (sqrDistance < 625f)
			{
				chInfo.CombatControl.Target = MainTarget;
			}
			else
			{
				chInfo.CombatControl.Target = null;
			}
		}

		private void Update()
		{
			if (SpawnStop)
			{
				return;
			}
			if (mtSpawnDespawn.UpdateAndCheckEnd())
			{
				if (m_IsDespawningOnDistance)
				{
					DespawnFarPolicemen();
				}
				if (m_IsSpawningOnDistance)
				{
					SpawnPolicemanNearTarget();
				}
				mtSpawnDespawn.Reset();
			}
			// While the level is in range, every active walker is refreshed, and YOU_SEE is set if
			// any walker is within 2500 squared, which is 50 units. Outside the range, walkers are
			// released only once per level change.
			if (mtCheckStar.UpdateAndReset())
			{
				if (m_Crime.Level >= m_ActionStar && m_Crime.Level <= m_EndActionStar)
				{
					m_LastStars = m_Crime.Level;
					Vector3 position = MainTarget.position;
					bool playerSeen = false;
					WalkerController policeman;
					float dist;
					for (int i = 0; i < m_Pool.ActiveCount; i++)
					{
						policeman = m_Pool.Index(i);
						// Skips pool entries that are gone or deactivated.
						if (policeman == null || !policeman.gameObject.activeSelf)
						{
							continue;
						}
						dist = (position - policeman.Character.TF.position).sqrMagnitude;
						UpdatePolicemanAggro(policeman, dist);
						if (dist < 2500f)
						{
							playerSeen = true;
						}
					}
					m_PoliceController.YOU_SEE = playerSeen;
				}
				else
				{
					if (m_LastStars != m_Crime.Level)
					{
						m_LastStars = m_Crime.Level;
						for (int i = 0; i < m_Pool.ActiveCount; i++)
						{
							WalkerController policeMan = m_Pool.Index(i);
							if (policeMan == null)
							{
								continue;
							}
							CharacterInfo chInfo = policeMan.Character;
							chInfo.CombatControl.Target = null;
							chInfo.NPC_AI.taskManager.SetTask(AI_NPC_States.FreedomState, 1, true);
						}
					}
				}
			}
		}
		#endregion
		private System.Collections.IEnumerator SpawnInitialPolicemen()
		{
			for (int i = 0; i < m_MaxPolicemansNumber; i++)
			{
				WalkerController policemanObject = m_Pool.Spawn(false);
				int rand = Random.Range(0, MetaLanesController.I.lanes.Length);
				WalkerDirectionInfo pp = new WalkerDirectionInfo
				{
					lane = MetaLanesController.I.lanes[rand]
				};
				policemanObject.GetComponent<WalkerController>().Activate(pp);
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Example: with m_MaxPolicemansNumber 3, level 2 and m_DevideByStarts 2, 3*3 = 9, and 9/2
		/// = 4.5 truncates to 4 walkers.
		/// </summary>
		private void UpdatePoliceCount()
		{
			m_PoliceCount = (int)(m_MaxPolicemansNumber * (m_Crime.Level + 1) / m_DevideByStarts);
		}
		/// <summary>
		/// Returns the cached count without rescanning while the list still holds points. Otherwise
		/// it scans lanes and points from the last index down and keeps points whose squared
		/// distance lies strictly between the squared radii, stopping at 20. The direction starts
		/// reversed except at a lane's first point, and it flips when the dot product of the
		/// point's and neighbour's offsets from the center is negative. At index 0 the neighbour is
		/// points[1], so each lane needs two or more points.
		/// </summary>
		private int CollectSpawnPoints(Vector3 center, ref List<WalkerDirectionInfo> points)
		{
			if (points == null || points.Count <= 0)
				points = new List<WalkerDirectionInfo>();
			else return points.Count;
			float dist;
			Vector3 near;
			LaneController lane;
			Vector3 point;
			float minRadius = m_MinRadiusSpawn * m_MinRadiusSpawn;
			float maxRadius = m_MaxRadiusSpawn * m_MaxRadiusSpawn;
			WalkerDirectionInfo pp;
			int maxCount = 20;
			for (int i = mlc.CountLanes - 1; i >= 0; i--)
			{
				lane = mlc.lanes[i];
				for (int j = lane.CountPoints - 1; j >= 0; j--)
				{
					point = lane.points[j];
					dist = (center.x - point.x) * (center.x - point.x) + (center.y - point.y) *
						(center.y - point.y) + (center.z - point.z) * (center.z - point.z);

					if (dist > minRadius && dist < maxRadius)
					{
						pp.lane = lane;
						pp.curPoint = j;

						near = (j == 0 ? lane.points[j + 1] : lane.points[j - 1]);
						pp.inverseDirection = !(j == 0);
						if (((point.x - center.x) * (near.x - center.x) + (point.y - center.y) * (near.y - center.y) + (point.z - center.z) * (near.z - center.z)) < 0)
						{
							pp.inverseDirection = !pp.inverseDirection;
						}
						points.Add(pp);
					}
					if (points.Count == maxCount)
					{
						return maxCount;
					}
				}
			}
			return points.Count;
		}

		/// <summary>
		/// With keep true it returns without change; otherwise it despawns every active walker,
		/// working from the end of the active list.
		/// </summary>
		private void DespawnActive(bool keep = false)
		{
			if (keep)
			{
				return;
			}
			for (int index = m_Pool.ActiveCount - 1; index >= 0; index--)
			{
				WalkerController policeman = m_Pool.Index(index);
				m_Pool.Despawn(policeman);
			}
		}
		/// <summary>
		/// Walks from the end, so removing the current index leaves the unvisited ones in place.
		/// Null entries are dropped from the active list and dead walkers are despawned at any
		/// distance. Inactive walkers and those in a vehicle stay; the rest are despawned beyond
		/// m_RadiusDespawn, which is 85 units (7225 squared) by default.
		/// </summary>
		private void DespawnFarPolicemen()
		{
			float radnsq = m_RadiusDespawn * m_RadiusDespawn;
			Vector3 pos = MainTarget.position;

			for (int index = m_Pool.ActiveCount - 1; index >= 0; index--)
			{
				WalkerController policeman = m_Pool.Index(index);
				if (policeman == null)
				{
					m_Pool.ActiveRemoveAt(index);
					continue;
				}

				if (!policeman.gameObject.activeSelf)
				{
					continue;
				}

				if (!policeman.Character.LifeControl.Lived)
				{
					m_Pool.Despawn(policeman);
					continue;
				}
				if (policeman.Character.GetCarControl.CharInVehicle)
				{
					continue;
				}
				Vector3 delta = policeman.Character.transform.position;
				if ((delta.x - pos.x) * (delta.x - pos.x) + (delta.y - pos.y) * (delta.y - pos.y) + (delta.z - pos.z) * (delta.z - pos.z) > radnsq)
					m_Pool.Despawn(policeman);
			}
		}
	}
}
