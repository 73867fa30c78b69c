/// <summary>
/// Three projectile kinds. Bullet is zero, so it is the default value.
/// </summary>
public enum ProjectileType
{
    Bullet,
    Shotgun,
    Rocket
}
