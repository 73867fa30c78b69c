using System;

/// <summary>
/// The path across a junction from the end of one lane to the start of lane nextLane. Connectors
/// whose paths cross are named by crossingLanes[i] and crossingConnectors[i]; a car takes a
/// connector only while none of those holds a car.
/// </summary>
[Serializable]
public class TSLaneConnector
{
	public TSPoints[] points = new TSPoints[0];

	public int nextLane;

	public int[] crossingLanes = new int[0];

	public int[] crossingConnectors = new int[0];

	/// <summary>
	/// Set while the light at the connector's entry shows red (or stopping yellow).
	/// </summary>
	[NonSerialized]
	public bool connectorReservedByTrafficLight;

	/// <summary>
	/// Cars that have reserved the connector and not yet released it.
	/// </summary>
	[NonSerialized]
	public int carsReserved;
}
