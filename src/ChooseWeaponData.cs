/// <summary>
/// Данные UIChooseWeapon
/// </summary>
public struct ChooseWeaponData
{
	public WeaponsSubTypes SubType;
	public WeaponsKinds Kind;
	public bool StatusActive;
    public bool StatusAvailable;
	public string Description;
	public bool IsLabel;
	public bool IsCurrent;

    /// <summary>
    /// SubType is not set here; the caller must set it before calling, or IsCurrent compares
    /// against its old value.
    /// </summary>
    public void Set(GlobalWeapon weapon, int currentWeapon)
    {
        var kind = Kind = (WeaponsKinds)weapon.TYPE;
        var curr = currentWeapon;
        StatusActive = true;
        Description = WeaponGameUtility.GetCounterAmmoString(weapon.Ammo);
        IsLabel = !weapon.Info.NoAmmo;
        // IsCurrent is true when currentWeapon equals this entry's subtype value.
        IsCurrent = curr == (int)SubType;
        StatusAvailable = weapon.Available == 1;
        // StatusActive ends false only when Available is -1. Available 0 leaves the entry active
        // but not available.
        StatusActive = !(weapon.Available == -1);
    }
}
