/*
 * Serializable waypoint: max speed, position, checkpoint centre and radius, braking before turns,
 * and forFind flag.
 */
using System;
using UnityEngine;

[Serializable]
public struct WayPointsData
{
   public float MaxSpeed;
   public Vector3 Position;
   public Vector3 CenterCheckPoint;
   public float RadiusCheckPoint;
   public float BrakeBeforeTurn;
   public bool forFind;
}
