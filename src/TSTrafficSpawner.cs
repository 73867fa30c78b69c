/*
 * Keeps a fixed pool of traffic vehicles built in Start from the default population prefabs, and
 * shifts them between pooled and active lists around the player. On separate timers, Update
 * returns far-off active cars to the pool and places pooled cars on free lane points found in a
 * ring around the player. TrySpawnVehicle reserves the points under each placed car and resets its
 * AI and navigation. Cars also return to the pool on OnAfterDeath or when spawning is switched
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
	/// <summary>
	/// One candidate spot: lane and point index the manager's lanes and that lane's points, and
	/// lane2 and point2 hold the matching objects.
	/// </summary>
	public struct PointsIndex
	{
		public int lane;

		public int point;

		public TSLaneInfo lane2;

		public TSPoints point2;
	}

	public TSMainManager manager;

	public static TSTrafficSpawner I;

	private TSTrafficAI AI;

	private TSNavigation navigation;

	private int countVehs;

	public int MaxObjects = 10;

	public float MinRadiusSpawn = 30f;

	public float MaxRadiusSpawn = 40f;

	public float RadiusDespawn = 85f;

	public float DespawnTime = 1f;

	public float SpawnTime = 10f;

	public bool IsSpawningOnDistance = true;

	public bool IsDespawningOnDistance = true;

	public bool IsMultiTimer = true;

	private float despawnTimer = 1f;

	private int spawnLimit = 20;

	/// <summary>
	/// The 1.2 factor scales the squared radius, so RadiusDespawn 85 gives an effective cut-off
	/// near 93 units (85 × √1.2).
	/// </summary>
	public const float IncreaseDespawn = 1.2f;

	private float spawnTimer;

	private float minRadiusSpawnSqr;

	private float maxRadiusSpawnSqr;

	private float radiusDespawnSqr;

	private float invRadiusDespawnSqr;

	private float increasedDespawnSqr;

	private int spawnPointCount;

	public float respawnUpSideDownTime = 2f;

	/// <summary>
	/// Refilled by CollectSpawnPoints on each spawn tick; spawnPointCount tracks its length, and
	/// both shrink as TrySpawnVehicle uses points.
	/// </summary>
	private List<TSTrafficSpawner.PointsIndex> spawnPoints = new List<TSTrafficSpawner.PointsIndex>();

	[HideInInspector]
	public List<GroundVehicle> AllVehs = new List<GroundVehicle>();

	private List<GroundVehicle> activeVehicles = new List<GroundVehicle>();

	private List<GroundVehicle> pooledVehicles = new List<GroundVehicle>();

	private int activeCount;

	private int poolCount;

	private GroundVehicle currentVehicle;

	private Vector3 vehiclePosition;

	private Vector3 tempPosition;

	private Vector3 playerPosition;

	private TSTrafficSpawner.PointsIndex selectedPoint;

	private Transform myTransform;

	private TSLaneInfo.VehicleType vehicleType;

	/// <summary>
	/// Places the vehicle on a random collected point if enough unreserved points ahead can hold
	/// the car's depth, reserving them under its navigation ID. On success the point leaves the
	/// list and up to two people board; on failure nothing is changed.
	/// </summary>
	private bool TrySpawnVehicle(GroundVehicle vehicle)
	{
		if (spawnPointCount == 0 || spawnPoints.Count == 0)
		{
			return false;
		}
		int index = Random.Range(0, spawnPointCount);
		selectedPoint = spawnPoints[index];
		int point = selectedPoint.point;
		int lane = selectedPoint.lane;
		TSLaneInfo laneInfo = selectedPoint.lane2;
		if (laneInfo.points.Length < 2)
		{
			return false;
		}
		// Starts from the previous point's distanceToNextPoint minus this point's; at point 0 it
		// starts at zero.
		float distance = ((point <= 0) ? 0f : (laneInfo.points[point - 1].distanceToNextPoint - laneInfo.points[point].distanceToNextPoint));
		int pointsCount = 0;
		AI = vehicle.AI;
		navigation = vehicle.Navigation;
		float carDepth = AI.carDepth;
		TSPoints lanePoint;
		// Adds segment lengths until the car depth is covered, aborting on a reserved point or the
		// lane's last point. Example: start 0, depth 4, segments of 3 gives pointsCount 2.
		while (distance < carDepth)
		{
			if (point + pointsCount >= laneInfo.CountPoints - 1)
			{
				return false;
			}
			lanePoint = laneInfo.points[point + pointsCount];
			if (lanePoint.reservationID != 0)
			{
				return false;
			}
			distance += lanePoint.distanceToNextPoint;
			pointsCount++;
		}
		if (laneInfo.points[point + pointsCount].reservationID != 0)
		{
			return false;
		}
		// Centres the car on the claimed stretch: pointsCount 2 puts it at point+1 facing point+2,
		// and the clamps keep both indices inside the array.
		int nextIndex = point + pointsCount / 2 + 1;
		int currentIndex = point + pointsCount / 2;
		if (nextIndex >= laneInfo.points.Length)
		{
			nextIndex = laneInfo.points.Length - 1;
		}
		else if (nextIndex < 0)
		{
			nextIndex = 0;
		}
		if (currentIndex >= laneInfo.points.Length)
		{
			currentIndex = laneInfo.points.Length - 1;
		}
		else if (currentIndex < 0)
		{
			currentIndex = 0;
		}
		Quaternion rotation;
		Vector3 position;
		if (laneInfo.points.Length == 0)
		{
			rotation = TransEx.RotZero;
			position = TransEx.V3Zero;
		}
		else
		{
			rotation = Quaternion.LookRotation(laneInfo.points[nextIndex].point - laneInfo.points[currentIndex].point);
			// Lowered 0.1 units and pulled one unit back along the facing direction.
			position = manager.lanes[lane].points[currentIndex].point - TransEx.V3Up * 0.1f - rotation * TransEx.V3Forward;
		}
		AI.Rigid.velocity = TransEx.V3Zero;
		AI.Rigid.angularVelocity = TransEx.V3Zero;
		vehicle.TF.position = position;
		vehicle.TF.rotation = rotation;
		AI.enabled = true;
		navigation.enabled = true;
		vehicle.AI.CarIOData.reverseGear = false;
		vehicle.AI.CarIOData.repairNow = true;
		vehicle.linkToController.SetInput(vehicle.AI.CarIOData);
		// Reserves every point from point to point+pointsCount inclusive, including the end point
		// checked free above, and queues each one in navigation.
		for (int i = 0; i <= pointsCount; i++)
		{
			lanePoint = laneInfo.points[point + i];
			lanePoint.reservationID = navigation.myID;
			TSNavigation.TSReservedPoints item = new TSNavigation.TSReservedPoints
			{
				point = lanePoint,
				connector = null
			};
			navigation.reservedPoints.Enqueue(item);
		}
		navigation.currentWaypoint = point + pointsCount;
		navigation.currentLane = lane;
		navigation.currentWaypointOnCar = point;
		navigation.previousWaypointSteer = point;
		navigation.waypoints = laneInfo.points;
		navigation.lastWaypoints = navigation.waypoints;
		navigation.currentMaxSpeed = manager.lanes[lane].maxSpeed;
		AI.brakeSpeeds.Clear();
		AI.currentConnector = null;
		AI.lane = 0;
		AI.previousWaypointCurve = point + pointsCount;
		AI.currenPoint = navigation.lastWaypoints[AI.previousWaypointCurve];
		AI.nextPathIndex = 0;
		AI.segDistance = 0f;
		AI.Mode = TSTrafficAI.AIMode.Traffic;
		navigation.RefreshWaypoints();
		TSLaneInfo currentLaneInfo = navigation.lanes[navigation.currentLane];
		float totalDistance = navigation.lanes[navigation.currentLane].totalDistance;
		// Adds the car depth plus 3 units, as a fraction of lane length, to the occupancy that
		// CollectSpawnPoints compares with trafficDensity; a zero-length lane adds nothing.
		currentLaneInfo.totalOcupation += ((totalDistance != 0f) ? ((AI.carDepth + 3f) / totalDistance) : 0f);
		AI.SetVehicleActive(true);
		vehicle.Details.ChangeRandomColor();
		spawnPoints.RemoveAt(index);
		spawnPointCount--;
		if (vehicle.VehicleType == CategoryVehicle.MOTORCYCLE)
		{
			vehicle.RB.constraints = RigidbodyConstraints.FreezeRotationZ;
		}
		GameObject peopleObject;
		bool extraPassenger = false;
		// The first person is tried, and finding nobody leaves the car empty. With chance 0.5 one
		// more is tried, and finding nobody then is not a failure, so at most two board.
		while (true)
		{
			if (PeopleForCarController.Instance.AAAAAAAAAAAAAAAAAAAAki(out peopleObject))
			{
				peopleObject.GetComponent<WalkerController>().enabled = false;
				peopleObject.GetComponent<VisualGetInCar>().AAAAAAAAAAAAAAAAAAAAAoj(vehicle.GetComponent<VehicleInfo>());
			}
			else if (!extraPassenger)
			{
				break;
			}
			if (!extraPassenger)
			{
				if (Random.value < 0.5f)
				{
					extraPassenger = true;
				}
			}
			else
			{
				extraPassenger = false;
			}
			if (!extraPassenger)
			{
				break;
			}
		}
		return true;
	}

	public void DespawnVehicle(GameObject vehicleObject)
	{
		DespawnVehicle(vehicleObject.GetComponent<GroundVehicle>());
	}

	/// <summary>
	/// Only a vehicle found in the active list is cleared and pooled, so repeated or unknown calls
	/// do nothing.
	/// </summary>
	public void DespawnVehicle(GroundVehicle vehicle)
	{
		if (activeVehicles.Remove(vehicle))
		{
			vehicle.Navigation.ClearReservations();
			vehicle.AI.SetVehicleActive(false);
			vehicle.AI.forcedRespawn = false;
			pooledVehicles.Add(vehicle);
		}
	}

	/// <summary>
	/// Instantiates one pool member, gives it the manager's lanes and a new brake list, starts it
	/// inactive, and hooks DespawnVehicle to its death event.
	/// </summary>
	private GroundVehicle CreateVehicle(GameObject prefab)
	{
		GameObject instance = Object.Instantiate(prefab);
		GroundVehicle vehicle = instance.GetComponent<GroundVehicle>();
		vehicle.Navigation.lanes = manager.lanes;
		vehicle.AI.brakeSpeeds = new List<TSTrafficAI.TSBrakeSpeeds>();
		vehicle.AI.SetVehicleActive(false);
		vehicle.LifeControl.OnAfterDeath += this.DespawnVehicle;
		return vehicle;
	}

	/// <summary>
	/// Builds MaxObjects / prefab count cars per prefab, at least one each: 10 with 3 prefabs gives
	/// 9 cars, 10 with 12 prefabs gives 12. With no prefabs the component disables itself.
	/// </summary>
	private void Initialize()
	{
		myTransform = base.transform;
		GameObject[] prefabs = VehiclesMiscStaticData.GetDefaultPopulation();
		countVehs = ((prefabs != null) ? prefabs.Length : 0);
		if (countVehs == 0)
		{
			EditorDebugError.ErrorMore(GetType(), "CountVehs is null");
			base.enabled = false;
			return;
		}
		minRadiusSpawnSqr = MinRadiusSpawn * MinRadiusSpawn;
		maxRadiusSpawnSqr = MaxRadiusSpawn * MaxRadiusSpawn;
		radiusDespawnSqr = RadiusDespawn * RadiusDespawn;
		increasedDespawnSqr = radiusDespawnSqr * 1.2f;
		invRadiusDespawnSqr = 1f / radiusDespawnSqr;
		int perPrefab = MaxObjects / countVehs;
		if (perPrefab <= 0)
		{
			perPrefab = 1;
		}
		foreach (GameObject prefab in prefabs)
		{
			for (int j = 0; j < perPrefab; j++)
			{
				pooledVehicles.Add(CreateVehicle(prefab));
			}
		}
		AllVehs.AddRange(pooledVehicles);
		vehicleType = pooledVehicles[0].AI.myVehicleType;
	}

	/// <summary>
	/// Keeps points on lanes with at least four points and occupancy not above density, whose
	/// squared distance to the player lies strictly between the minimum and maximum spawn radii.
	/// </summary>
	private void CollectSpawnPoints()
	{
		spawnPoints.Clear();
		spawnPointCount = 0;
		for (int laneIndex = manager.CountLanes - 1; laneIndex >= 0; laneIndex--)
		{
			TSLaneInfo laneInfo = manager.lanes[laneIndex];
			if (laneInfo.CountPoints < 4 || laneInfo.totalOcupation > laneInfo.trafficDensity)
			{
				continue;
			}
			for (int i = 1; i < laneInfo.CountPoints - 3; i++)
			{
				TSPoints lanePoint = laneInfo.points[i];
				bool isReserved = lanePoint.reservationID != 0;
				int skipIndex = i;
				int startIndex = i;
				// If a point among the next three is reserved, the scan jumps to the farthest one
				// and the increment passes it; for example, a reservation only at i+2 resumes at
				// i+3.
				if (laneInfo.points[i + 3].reservationID != 0)
				{
					skipIndex = i + 3;
				}
				else if (laneInfo.points[i + 2].reservationID != 0)
				{
					skipIndex = i + 2;
				}
				else if (laneInfo.points[i + 1].reservationID != 0)
				{
					skipIndex = i + 1;
				}
				i = skipIndex;
				// A reserved point is skipped after the jump; startIndex keeps the pre-jump
				// position for the stored entry.
				if (isReserved)
				{
					continue;
				}
				float sqrDistance = (playerPosition.x - lanePoint.point.x) * (playerPosition.x - lanePoint.point.x) + (playerPosition.y - lanePoint.point.y) * (playerPosition.y - lanePoint.point.y) + (playerPosition.z - lanePoint.point.z) * (playerPosition.z - lanePoint.point.z);
				if (sqrDistance > minRadiusSpawnSqr && sqrDistance < maxRadiusSpawnSqr)
				{
					spawnPoints.Add(new TSTrafficSpawner.PointsIndex
					{
						lane2 = laneInfo,
						point2 = lanePoint,
						lane = laneIndex,
						point = startIndex
					});
					spawnPointCount++;
				}
			}
		}
	}

	/// <summary>
	/// Disabling sends active cars to the pool and deactivates their GameObjects, sparing
	/// forcedRespawn cars unless despawnForced is true.
	/// </summary>
	public void SetSpawning(bool isEnabled, bool despawnForced)
	{
		base.enabled = isEnabled;
		if (!isEnabled)
		{
			for (int i = activeVehicles.Count - 1; i >= 0; i--)
			{
				currentVehicle = activeVehicles[i];
				if (despawnForced || !currentVehicle.AI.forcedRespawn)
				{
					currentVehicle.Navigation.ClearReservations();
					currentVehicle.AI.SetVehicleActive(false);
					currentVehicle.AI.forcedRespawn = false;
					currentVehicle.GO.SetActive(false);
					activeVehicles.RemoveAt(i);
					pooledVehicles.Add(currentVehicle);
				}
			}
		}
	}

	/// <summary>
	/// The first instance becomes I; a later one reports the duplicate and destroys only this
	/// component.
	/// </summary>
	private void Awake()
	{
		if (I == null)
		{
			I = this;
			return;
		}
		EditorDebugError._Dublicate(GetType(), I.gameObject, base.gameObject);
		Object.Destroy(this);
	}

	private void Start()
	{
		Initialize();
	}

	private void Update()
	{
		if (Player.CurrentObjectPlayerControl == null)
		{
			return;
		}
		playerPosition = Player.CurrentObjectPlayerControl.position;
		float timeScale = 1f;
		if (IsDespawningOnDistance)
		{
			despawnTimer *= timeScale;
			// Active cars outside the enlarged radius and not forcedRespawn are pooled, with
			// reservations cleared, controller reset and KickAllPassengers called; destroyed
			// entries are dropped.
			if (despawnTimer <= 0f)
			{
				despawnTimer = DespawnTime;
				for (int i = activeVehicles.Count - 1; i >= 0; i--)
				{
					currentVehicle = activeVehicles[i];
					if (currentVehicle == null || currentVehicle.GO == null)
					{
						activeVehicles.RemoveAt(i);
						continue;
					}
					vehiclePosition = currentVehicle.TF.position;
					if (!currentVehicle.AI.forcedRespawn && (vehiclePosition.x - playerPosition.x) * (vehiclePosition.x - playerPosition.x) + (vehiclePosition.y - playerPosition.y) * (vehiclePosition.y - playerPosition.y) + (vehiclePosition.z - playerPosition.z) * (vehiclePosition.z - playerPosition.z) > increasedDespawnSqr)
					{
						activeVehicles.RemoveAt(i);
						pooledVehicles.Add(currentVehicle);
						currentVehicle.AI.NavigateToWaypoints.ClearReservations();
						currentVehicle.AI.SetVehicleActive(false);
						currentVehicle.AI.forcedRespawn = false;
						currentVehicle.linkToController.Reset1(currentVehicle.linkToController.GetOutput().canControl, false);
						currentVehicle.Details.KickAllPassengers(toPoolPassengers: true);
					}
				}
			}
			else
			{
				despawnTimer -= TimeManager.TimeDeltaTime;
			}
		}
		if (!IsSpawningOnDistance)
		{
			return;
		}
		spawnTimer *= timeScale;
		if (spawnTimer <= 0f)
		{
			spawnTimer = SpawnTime;
			activeCount = activeVehicles.Count;
			if (activeCount < MaxObjects)
			{
				poolCount = pooledVehicles.Count;
				CollectSpawnPoints();
				if (spawnPointCount != 0)
				{
					// Attempts are the smaller of pooled count and free slots: 10 max, 7 active
					// and 5 pooled gives 3. A failed attempt still counts.
					int freeSlots = ((MaxObjects < activeCount) ? 0 : (MaxObjects - activeCount));
					int spawnCount = ((poolCount <= freeSlots) ? poolCount : freeSlots);
					int poolIndex = 0;
					for (int i = spawnCount - 1; i >= 0 && spawnPointCount > 0; i--)
					{
						poolIndex = Random.Range(0, pooledVehicles.Count);
						currentVehicle = pooledVehicles[poolIndex];
						if (TrySpawnVehicle(currentVehicle))
						{
							activeVehicles.Add(currentVehicle);
							pooledVehicles.RemoveAt(poolIndex);
							freeSlots--;
						}
						else
						{
							poolIndex++;
						}
					}
					spawnPointCount = 0;
				}
			}
		}
		else
		{
			spawnTimer -= TimeManager.TimeDeltaTime;
		}
	}
}
