/// <summary>
/// Weapon mode options, CUSTOM or HALLWAY. CUSTOM is zero, so it is the default.
/// </summary>
public enum WeaponMode
{
    CUSTOM,
    HALLWAY
}
