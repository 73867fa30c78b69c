/// <summary>
/// Ammo of one weapon: rounds in the cage (magazine) and in reserve.
/// </summary>
public class AmmoInfo
{
    public int CountAmmo;
    public int CurCountAmmoInCage;
    public int MaxCountAmmoInCage;
    public bool UnlimitAmmo;

    /// <summary>
    /// Cage and reserve together.
    /// </summary>
    public int FullAmmo
    {
        get { return CountAmmo + CurCountAmmoInCage; }
    }

    public int CountFullAmmoCages
    {
        get { return MaxCountAmmoInCage > 0 ? FullAmmo / MaxCountAmmoInCage : 0; }
    }
}
