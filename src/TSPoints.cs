using System;
using UnityEngine;

/// <summary>
/// One point of a lane or of a connector. A car holds it by writing its TSNavigation.myID into
/// reservationID, a red traffic light by writing its own id; 0 means free.
/// </summary>
[Serializable]
public class TSPoints
{
	public Vector3 point;

	/// <summary>
	/// Length to the following point of the same lane or connector.
	/// </summary>
	public float distanceToNextPoint;

	/// <summary>
	/// Speed limit at this point; only a value under the lane's maxSpeed slows the car, and the
	/// default sets none.
	/// </summary>
	public float maxSpeedLimit = float.MaxValue;

	/// <summary>
	/// Index of the point beside this one in the lane's laneLinkLeft / laneLinkRight, -1 for none.
	/// </summary>
	public int leftParalelLaneIndex = -1;

	public int rightParalelLaneIndex = -1;

	[NonSerialized]
	public int reservationID;

	[NonSerialized]
	public TSTrafficAI carwhoReserved;
}
