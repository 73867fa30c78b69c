/// <summary>
/// Weapon handling types: one-handed, two-handed or specific. ONE_HANDED is the default.
/// </summary>
public enum WeaponType
{
    ONE_HANDED,
    TWO_HANDED,
    SPECIFIC
}
