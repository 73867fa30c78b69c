using System;

/// <summary>
/// One lane of the traffic network: its points in driving order and the connectors that leave
/// its last point. laneLinkLeft / laneLinkRight name the lanes beside it, -1 for none.
/// </summary>
[Serializable]
public class TSLaneInfo
{
	public enum VehicleType
	{
		Light
	}

	public TSPoints[] points = new TSPoints[0];

	public TSLaneConnector[] connectors = new TSLaneConnector[0];

	public int laneLinkLeft = -1;

	public int laneLinkRight = -1;

	public float maxSpeed;

	/// <summary>
	/// Length of the lane, the sum of its points' distanceToNextPoint.
	/// </summary>
	public float totalDistance;

	/// <summary>
	/// Highest share of the lane's length that cars may take before the spawners skip it.
	/// </summary>
	public float trafficDensity;

	/// <summary>
	/// Share taken now: each car on the lane adds (carDepth + 3) / totalDistance.
	/// </summary>
	[NonSerialized]
	public float totalOcupation;

	public int CountPoints => points.Length;
}
