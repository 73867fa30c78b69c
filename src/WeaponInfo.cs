/// <summary>
/// Static stats of one weapon kind (ID is its WeaponsKinds, Type its subtype), set up through the
/// chained setters in WeaponDataInit.
/// </summary>
public class WeaponInfo : IdentifierClass
{
    public int MaxCountAmmoInCage;
    /// <summary>
    /// The most rounds the reserve can hold.
    /// </summary>
    public int MaxCountAmmo;
    public float ReloadTime;
    public float FireTime;

    public float MinDispersion;
    public float MaxDispersion;
    public float DispersionStep;
    public float DispersionDamp;

    /// <summary>
    /// Rounds in the reserve of a weapon when it is first given.
    /// </summary>
    public int CountAmmo;

    public int TypeProjectile;
    public float Damage;
    public float Speed;
    public float MaxDistance;
    public int ProjsPerShot = 1;

    public int SlotType;
    public bool NoAmmo;
    public bool TwoHanded;

    public WeaponInfo()
    {
    }

    public WeaponInfo(int id, int type, string name) : base(id, type, name)
    {
    }

    public WeaponInfo(int id, int type, string name, string displayName) : base(id, type, name)
    {
        DisplayName = displayName;
    }

    public WeaponInfo SetMagazine(int maxCountAmmoInCage, int maxCountAmmo, float reloadTime, float fireTime)
    {
        MaxCountAmmoInCage = maxCountAmmoInCage;
        MaxCountAmmo = maxCountAmmo;
        ReloadTime = reloadTime;
        FireTime = fireTime;
        return this;
    }

    public WeaponInfo SetSpread(float minDispersion, float maxDispersion, float dispersionStep, float dispersionDamp)
    {
        MinDispersion = minDispersion;
        MaxDispersion = maxDispersion;
        DispersionStep = dispersionStep;
        DispersionDamp = dispersionDamp;
        return this;
    }

    public WeaponInfo SetAmmo(int countAmmo)
    {
        CountAmmo = countAmmo;
        return this;
    }

    /// <summary>
    /// The reserve given with the weapon, counted in full cages.
    /// </summary>
    public WeaponInfo SetClip(int countCages)
    {
        CountAmmo = countCages * MaxCountAmmoInCage;
        return this;
    }

    public WeaponInfo SetDamage(int typeProjectile, float damage, float speed, float maxDistance, int projsPerShot)
    {
        TypeProjectile = typeProjectile;
        Damage = damage;
        Speed = speed;
        MaxDistance = maxDistance;
        ProjsPerShot = projsPerShot;
        return this;
    }

    public WeaponInfo SetHandling(int slotType, bool noAmmo, bool twoHanded)
    {
        SlotType = slotType;
        NoAmmo = noAmmo;
        TwoHanded = twoHanded;
        return this;
    }

    /// <summary>
    /// A copy, so a weapon made from it never changes the static table.
    /// </summary>
    public WeaponInfo CloneMyIsDamned()
    {
        return (WeaponInfo)MemberwiseClone();
    }
}
