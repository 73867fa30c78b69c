using UnityEngine;

/// <summary>
/// The settings of one physics cast, as CastHitsInfo.Cast reads them.
/// </summary>
public struct PhysicsCastData
{
    public PhysicsCast PhysicsCast;
    public PhysicsCountCast CountCast;
    public Vector3 Position1;
    public Vector3 Position2;
    public Vector3 Direction;
    public float Radius;
    public float Distance;
    public int Layers;
    public QueryTriggerInteraction QueryTrigger;
}
