/// <summary>
/// Formats ammo as CurCountAmmoInCage, a slash, then CountAmmo, or "-" when UnlimitAmmo is set,
/// e.g. "12/90".
/// </summary>
public class WeaponGameUtility
{
    public static string GetCounterAmmoString(AmmoInfo ammo)
    {
        var ammoString = $"{ammo.CurCountAmmoInCage}/";
        ammoString += ammo.UnlimitAmmo
            ? "-"
            : ammo.CountAmmo.ToString();

        return ammoString;
    }
}
