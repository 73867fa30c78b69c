/// <summary>
/// What a weapon hands each projectile it fires: flight, damage and who fired it.
/// </summary>
public class ProjectileData
{
    public float Speed;
    public float MaxDistance;
    /// <summary>
    /// An instant projectile covers its whole distance in the frame it is fired.
    /// </summary>
    public bool Instantly;
    public int TypeWeapon;
    public float Damage;
    /// <summary>
    /// What is left of its push; a hit that absorbs it ends the projectile.
    /// </summary>
    public float Impulse;
    public IOwner Owner;

    public float LifeTime
    {
        get { return Speed > 0 ? MaxDistance / Speed : 0; }
    }

    /// <summary>
    /// The player's shots hit at once; the others fly at the weapon's speed.
    /// </summary>
    public void Setting(WeaponInfo info, bool isPlayer)
    {
        Speed = info.Speed;
        MaxDistance = info.MaxDistance;
        Instantly = isPlayer;
        TypeWeapon = info.ID;
        Damage = info.Damage;
        Impulse = info.Damage;
    }

    public ProjectileData Copy()
    {
        return (ProjectileData)MemberwiseClone();
    }
}
