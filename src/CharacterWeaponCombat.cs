/// <summary>
/// Weapon combat phases from Relax at 0 through ReturnBackWeapon at 7.
/// </summary>
public enum CharacterWeaponCombat
{
	Relax = 0,
	Combat,
	Aim,
	Attack,
	Reload,
	BetweenAttacks,
	PickUpWeapon,
	ReturnBackWeapon,
}
