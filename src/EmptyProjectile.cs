using UnityEngine;

/// <summary>
/// A projectile that does nothing, handed out when no pool can supply a real one.
/// </summary>
public class EmptyProjectile : IProjectile
{
    public ProjectileType Type { get { return ProjectileType.Bullet; } }

    public void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data) { }
    public void SetParent(Transform par) { }
    public void ManualUpdate() { }
    public void PreUpdate() { }
    public void Activation(bool status) { }
    public void Reset() { }
}
