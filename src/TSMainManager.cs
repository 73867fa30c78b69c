using UnityEngine;

/// <summary>
/// Holds the city's lane network. Traffic cars, the spawners and the traffic lights reach it
/// through Instance and address lanes by their index in lanes.
/// </summary>
public class TSMainManager : MonoBehaviour
{
	public static TSMainManager Instance;

	public TSLaneInfo[] lanes = new TSLaneInfo[0];

	public int CountLanes => lanes.Length;

	private void Awake()
	{
		Instance = this;
	}
}
