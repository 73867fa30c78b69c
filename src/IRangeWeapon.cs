/// <summary>
/// Ranged weapon extending IWeapon with firing, reloading, ammo access, weapon info and fire-arm
/// view.
/// </summary>
public interface IRangeWeapon : IWeapon
{
	bool CanFire();

	void StartReload();

	bool TryFire();

	int CanReload { get; }

	int IsReload { get; }

	IAmmo Ammo { get; }

	IRangeWeaponInfo Info { get; }

	IViewFireArm GetView { get; }
}
