using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leads a traffic car through the lane network. It keeps the waypoints the car steers at, plans
/// the lanes and connectors ahead in nextTrackPath (TSTrafficAI reserves points along it) and
/// gives back the points the car has left behind.
/// </summary>
public class TSNavigation : MonoBehaviour
{
	/// <summary>
	/// One step of the planned path: the points of lane nextLane up to its connector nextConnector
	/// (-1 when the lane has none), or with isConnector the points of that connector.
	/// </summary>
	public struct TSNextLaneSelection
	{
		public int nextLane;

		public int nextConnector;

		public bool isConnector;
	}

	/// <summary>
	/// A point this car holds; connector is set while the point lies on a connector.
	/// </summary>
	public struct TSReservedPoints
	{
		public TSPoints point;

		public TSLaneConnector connector;
	}

	[NonSerialized]
	public TSLaneInfo[] lanes = new TSLaneInfo[0];

	/// <summary>
	/// Written into the points this car holds.
	/// </summary>
	[NonSerialized]
	public int myID;

	[NonSerialized]
	public int currentLane;

	/// <summary>
	/// The lane or connector points the car steers along, and the one it steers at.
	/// </summary>
	[NonSerialized]
	public TSPoints[] waypoints = new TSPoints[0];

	[NonSerialized]
	public int currentWaypoint;

	[NonSerialized]
	public int previousWaypointSteer;

	/// <summary>
	/// The waypoint the car's centre has reached last.
	/// </summary>
	[NonSerialized]
	public int currentWaypointOnCar;

	/// <summary>
	/// Points of the lane the car is on; reservations follow them while no path is planned.
	/// </summary>
	[NonSerialized]
	public TSPoints[] lastWaypoints = new TSPoints[0];

	[NonSerialized]
	public float currentMaxSpeed;

	[NonSerialized]
	public float relativeWPosMagnitude;

	[NonSerialized]
	public bool travelingOnConector;

	/// <summary>
	/// Set while the car drives in a lane against its direction to overtake, going down its points.
	/// </summary>
	[NonSerialized]
	public bool overTaking;

	[NonSerialized]
	public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();

	[NonSerialized]
	public Queue<TSLaneConnector> reservedConnectors = new Queue<TSLaneConnector>();

	[NonSerialized]
	public List<TSNextLaneSelection> nextTrackPath = new List<TSNextLaneSelection>();

	private TSTrafficAI ai;

	private Transform myTF;

	/// <summary>
	/// Entry of nextTrackPath the car itself is on.
	/// </summary>
	private int carPathIndex;

	/// <summary>
	/// Lane whose totalOcupation holds this car's share, -1 for none.
	/// </summary>
	private int countedLane = -1;

	private float countedShare;

	/// <summary>
	/// Lane change asked for and made in the next Update: 1 to the left, -1 to the right.
	/// </summary>
	private int laneChange;

	private void Awake()
	{
		myTF = transform;
		ai = GetComponent<TSTrafficAI>();
		myID = GetInstanceID();
	}

	private void Update()
	{
		if (waypoints.Length == 0)
		{
			return;
		}
		if (laneChange != 0)
		{
			ChangeLane(laneChange == 1);
			laneChange = 0;
		}
		int step = overTaking ? -1 : 1;
		while (currentWaypointOnCar != currentWaypoint && myTF.InverseTransformPoint(waypoints[currentWaypointOnCar].point).z < 0f)
		{
			currentWaypointOnCar += step;
		}
		// The car steers at the first waypoint beyond its look-ahead distance.
		relativeWPosMagnitude = (waypoints[currentWaypoint].point - myTF.position).magnitude;
		while (relativeWPosMagnitude < ai.LookAheadDistance)
		{
			int next = currentWaypoint + step;
			if (next >= 0 && next < waypoints.Length)
			{
				previousWaypointSteer = currentWaypoint;
				currentWaypoint = next;
			}
			else if (overTaking || !NextPathStep())
			{
				break;
			}
			relativeWPosMagnitude = (waypoints[currentWaypoint].point - myTF.position).magnitude;
		}
		// Points more than half the car's depth behind its centre are free again.
		float behind = -ai.carDepth * 0.5f;
		while (reservedPoints.Count != 0 && myTF.InverseTransformPoint(reservedPoints.Peek().point.point).z < behind)
		{
			Release(reservedPoints.Dequeue().point);
		}
		PlanAhead();
	}

	/// <summary>
	/// Plans the path anew from the lane the car has just been put on (currentLane and waypoints
	/// set by the spawner, which then adds the car's share to that lane's totalOcupation).
	/// </summary>
	public void RefreshWaypoints()
	{
		nextTrackPath.Clear();
		carPathIndex = 0;
		travelingOnConector = false;
		overTaking = false;
		countedLane = currentLane;
		countedShare = Share(currentLane);
		nextTrackPath.Add(LaneStep(currentLane));
		PlanAhead();
	}

	/// <summary>
	/// Gives back the points and connectors the car holds.
	/// </summary>
	public void ReleaseReservations()
	{
		while (reservedPoints.Count != 0)
		{
			Release(reservedPoints.Dequeue().point);
		}
		while (reservedConnectors.Count != 0)
		{
			ReleaseTraficLane(reservedConnectors.Dequeue());
		}
	}

	/// <summary>
	/// Takes the car out of the network: its reservations, planned path and lane share.
	/// </summary>
	public void ClearReservations()
	{
		ReleaseReservations();
		nextTrackPath.Clear();
		carPathIndex = 0;
		travelingOnConector = false;
		overTaking = false;
		laneChange = 0;
		if (countedLane != -1)
		{
			lanes[countedLane].totalOcupation -= countedShare;
			countedLane = -1;
		}
	}

	/// <summary>
	/// The car leaves traffic for good (its driver is gone or someone else drives it); with
	/// release it gives back all it holds.
	/// </summary>
	public void killYourself(bool release)
	{
		if (release)
		{
			ClearReservations();
		}
		enabled = false;
	}

	public void SetCanControl(bool canControl)
	{
		enabled = canControl;
	}

	/// <summary>
	/// True when no connector that crosses this one is held by a car, nor has a point a car has
	/// not yet passed, so the car may go into the junction. lane is the lane the connector leaves.
	/// </summary>
	public bool LaneCollision(ref TSLaneConnector connector, int lane)
	{
		for (int i = 0; i < connector.crossingLanes.Length; i++)
		{
			TSLaneConnector crossing = lanes[connector.crossingLanes[i]].connectors[connector.crossingConnectors[i]];
			if (crossing.carsReserved != 0)
			{
				return false;
			}
			for (int j = 0; j < crossing.points.Length; j++)
			{
				if (crossing.points[j].carwhoReserved != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Takes the connector that point lies on for this car. One held by a red light is refused,
	/// unless the car took it before the light turned.
	/// </summary>
	public bool ReserveTraficLane(ref TSPoints point, ref TSLaneConnector connector)
	{
		if (reservedConnectors.Contains(connector))
		{
			return true;
		}
		if (connector.connectorReservedByTrafficLight)
		{
			return false;
		}
		connector.carsReserved++;
		return true;
	}

	public void ReleaseTraficLane(TSLaneConnector connector)
	{
		connector.carsReserved--;
	}

	/// <summary>
	/// Moves the car to the lane beside it on its left (true) or right (false) that runs its way,
	/// on the next Update.
	/// </summary>
	public void over_Taking(bool left)
	{
		laneChange = left ? 1 : -1;
	}

	/// <summary>
	/// Moves the car into the oncoming lane beside it to overtake, on the next Update; it then
	/// drives that lane down its points until over_Taking brings it back.
	/// </summary>
	public void over_Taking_Lane(bool left)
	{
		laneChange = left ? 1 : -1;
	}

	private void ChangeLane(bool left)
	{
		if (travelingOnConector)
		{
			return;
		}
		// Driving against a lane, the car's left is the lane's right.
		bool side = left != overTaking;
		TSLaneInfo lane = lanes[currentLane];
		TSPoints onCar = waypoints[currentWaypointOnCar];
		int target = side ? lane.laneLinkLeft : lane.laneLinkRight;
		int index = side ? onCar.leftParalelLaneIndex : onCar.rightParalelLaneIndex;
		if (target < 0 || target >= lanes.Length || index < 0 || index >= lanes[target].points.Length)
		{
			return;
		}
		// A lane that has this one on the same side runs the other way.
		bool against = (side ? lanes[target].laneLinkLeft : lanes[target].laneLinkRight) == currentLane;
		bool backward = against != overTaking;
		ClearReservations();
		currentLane = target;
		waypoints = lanes[target].points;
		lastWaypoints = waypoints;
		currentMaxSpeed = lanes[target].maxSpeed;
		currentWaypointOnCar = index;
		previousWaypointSteer = index;
		currentWaypoint = Mathf.Clamp(index + (backward ? -1 : 1), 0, waypoints.Length - 1);
		if (backward)
		{
			countedLane = currentLane;
			countedShare = Share(currentLane);
			overTaking = true;
		}
		else
		{
			RefreshWaypoints();
		}
		lanes[currentLane].totalOcupation += countedShare;
		// Reservations start again from the car's place in the new lane.
		ai.currentConnector = null;
		ai.nextPathIndex = 0;
		ai.segDistance = 0f;
		ai.previousWaypointCurve = index;
		ai.currenPoint = waypoints[index];
	}

	private void Release(TSPoints point)
	{
		// A point a red light took over stays with the light.
		if (point.reservationID == myID)
		{
			point.reservationID = 0;
			point.carwhoReserved = null;
		}
		ai.segDistance -= point.distanceToNextPoint;
	}

	/// <summary>
	/// Puts the car on the next entry of nextTrackPath once it has run out of waypoints.
	/// </summary>
	private bool NextPathStep()
	{
		if (carPathIndex + 1 >= nextTrackPath.Count)
		{
			return false;
		}
		TSNextLaneSelection next = nextTrackPath[carPathIndex + 1];
		carPathIndex++;
		if (next.isConnector)
		{
			waypoints = lanes[next.nextLane].connectors[next.nextConnector].points;
			travelingOnConector = true;
		}
		else
		{
			lanes[countedLane].totalOcupation -= countedShare;
			currentLane = next.nextLane;
			countedLane = currentLane;
			countedShare = Share(currentLane);
			lanes[currentLane].totalOcupation += countedShare;
			waypoints = lanes[currentLane].points;
			lastWaypoints = waypoints;
			currentMaxSpeed = lanes[currentLane].maxSpeed;
			travelingOnConector = false;
			// Entries both the car and its reservations have left are dropped.
			int passed = Mathf.Min(carPathIndex, ai.nextPathIndex);
			nextTrackPath.RemoveRange(0, passed);
			carPathIndex -= passed;
			ai.nextPathIndex -= passed;
		}
		currentWaypoint = 0;
		previousWaypointSteer = 0;
		currentWaypointOnCar = 0;
		return true;
	}

	/// <summary>
	/// Keeps the path planned a connector and a lane beyond the entry the reservations are on.
	/// </summary>
	private void PlanAhead()
	{
		while (nextTrackPath.Count != 0 && nextTrackPath.Count < ai.nextPathIndex + 4)
		{
			TSNextLaneSelection last = nextTrackPath[nextTrackPath.Count - 1];
			if (last.nextConnector == -1)
			{
				return;
			}
			if (last.isConnector)
			{
				nextTrackPath.Add(LaneStep(lanes[last.nextLane].connectors[last.nextConnector].nextLane));
			}
			else
			{
				last.isConnector = true;
				nextTrackPath.Add(last);
			}
		}
	}

	/// <summary>
	/// A lane of the path with one of its connectors picked at random.
	/// </summary>
	private TSNextLaneSelection LaneStep(int lane)
	{
		int count = lanes[lane].connectors.Length;
		return new TSNextLaneSelection
		{
			nextLane = lane,
			nextConnector = count == 0 ? -1 : UnityEngine.Random.Range(0, count),
			isConnector = false
		};
	}

	/// <summary>
	/// The car's share of a lane, as the spawners count it.
	/// </summary>
	private float Share(int lane)
	{
		return lanes[lane].totalDistance != 0f ? (ai.carDepth + 3f) / lanes[lane].totalDistance : 0f;
	}
}
