/*
 * Per-waypoint component with a speed cap, an end-of-track flag, a braking value and a checkpoint
 * radius.
 */
using UnityEngine;

public class WayPointInfo : MonoBehaviour {
    public float maxSpeed;
    public bool trackEnd;
    public float brakeBeforeTurn;
    public float radiusCheckPoint = -1;
}
