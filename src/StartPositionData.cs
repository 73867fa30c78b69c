/*
 * Serializable start record: position, vehicle ID and category, colour, and forFind flag.
 */
using System;
using UnityEngine;

[Serializable]
public struct StartPositionData
{
   public Vector3 Position;
   public int VehicleID;
   public CategoryVehicle VehicleCategory;
   public Color color;
   public bool forFind;
}
