using UnityEngine;

/// <summary>
/// An effect a dealer (a projectile, an explosion) passes to a receiver. EffectType picks the
/// receiver's slot: 0 is damage.
/// </summary>
public abstract class MyEffect : IEffectType
{
    /// <summary>
    /// Slots a receiver keeps for the effects it knows by index.
    /// </summary>
    public static readonly int CountTypeEffects = 1;

    public Vector3 Position;
    public Vector3 Direction;

    public virtual int EffectType { get { return 0; } }
}
