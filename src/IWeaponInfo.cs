/// <summary>
/// Weapon timings: attack time for every weapon, plus reload and fire time for range weapons.
/// </summary>
public interface IWeaponInfo
{
	float AttackTime { get;}
}

public interface IRangeWeaponInfo : IWeaponInfo
{
	float ReloadTime { get;}
	float FireTime { get;}
}
