/*
 * Serializable record of a vehicle's spawn position, facing direction and active flag.
 */
using UnityEngine;
using System;

[Serializable]
public class VehicleSpawnData
    {
    public Vector3 position;
    public Vector3 forward;
    public byte isActive;
    }
