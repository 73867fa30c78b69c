/*
 * Holds a vehicle's health, speed and control figures, with ID and Type left at Int32.MinValue
 * unless an id is given.
 */
using System;
using UnityEngine;

public class VehicleStatsInfo : IdentifierClass
{
    /// <summary>
    /// Both constructors overwrite these initial values.
    /// </summary>
    public float MaxHealth = 500;
    public float MaxSpeed = 100;
    public float MaxControl = 1;

    public VehicleStatsInfo(float health, float speed, float control, int id = Int32.MinValue)
    {
        ID = id;
        // Type stays Int32.MinValue even when an id is passed.
        Type = Int32.MinValue;

        MaxHealth = health;
        MaxSpeed = speed;
        MaxControl = control;
    }

    /// <summary>
    /// These defaults differ from the field values: health 100 and control 0.5.
    /// </summary>
    public VehicleStatsInfo()
    {
        ID = Int32.MinValue;
        Type = Int32.MinValue;

        MaxHealth = 100;
        MaxSpeed = 100;
        MaxControl = .5f;
    }
}

public class CarStatsInfo : VehicleStatsInfo
{
    public CarStatsInfo(float health, float speed, float control, int id = Int32.MinValue) : base(health, speed, control, id)
    {
    }
}

public class MotoStatsInfo : VehicleStatsInfo
{
    public MotoStatsInfo(float health, float speed, float control, int id = Int32.MinValue) : base(health, speed, control, id)
    {
    }
}
