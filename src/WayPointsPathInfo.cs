/*
 * Component that holds a serialized waypoint path together with its start positions.
 */
using UnityEngine;

public class WayPointsPathInfo : MonoBehaviour
{
    public WayPointsPathData DataPath;

    public StartPositionsInfo StartPositions;
}
