/// <summary>
/// Surface materials a projectile hit is classed by, from concrete to sand.
/// </summary>
public enum ProjectileHitEffect
{
    Concrete,
    Meat,
    Metal,
    Wood,
    Dirt,
    Sand
}
