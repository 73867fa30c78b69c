using System;
using UnityEngine;

/// <summary>
/// Start grid of a race track. Grid.Positions[0] is the player's place, the following ones the
/// rivals'; every car on the grid faces Rotation (Euler angles).
/// </summary>
[Serializable]
public class StartPositionsInfo
{
    [Serializable]
    public class StartGrid
    {
        public WayPointsData[] Positions;
    }

    public StartGrid Grid;

    public Vector3 Rotation;

    /// <summary>
    /// One rival car prefab for each grid place after the first; extra prefabs are not placed.
    /// </summary>
    public GameObject[] RivalPrefabs;

    /// <summary>
    /// The rival cars placed by the last AAAAAAAAAAAAAAAAAAAp.
    /// </summary>
    [NonSerialized]
    public GameObject[] Cars;

    /// <summary>
    /// Places the rival cars on the grid.
    /// </summary>
    public void AAAAAAAAAAAAAAAAAAAp()
    {
        int count = Mathf.Min(RivalPrefabs.Length, Grid.Positions.Length - 1);
        Quaternion rotation = Quaternion.Euler(Rotation);
        Cars = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            Cars[i] = UnityEngine.Object.Instantiate(RivalPrefabs[i], Grid.Positions[i + 1].Position, rotation);
        }
    }
}
