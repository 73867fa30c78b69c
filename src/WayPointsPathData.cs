/*
 * Serializable waypoint path, with a count field stored separately from the array.
 */
using UnityEngine;

[System.Serializable]
public class WayPointsPathData
{
    public WayPointsData[] Path;
    public int Count;
}
