/// <summary>
/// Scales a weapon's damage, dispersion and magazine size against the maximum stats, so damage 30
/// against a maximum of 60 gives 0.5. Dispersion is inverted, and a zero maximum yields 0, or 1 for
/// dispersion.
/// </summary>
public class WeaponData : TemplateData<WeaponInfo>
{
    public WeaponData(int ID, WeaponInfo maxStats, WeaponInfo[] items) : base(ID, maxStats, items)
    {
    }

    public override Stats[] ViewStats(WeaponInfo info)
    {
        return new[]
        {
            new Stats{ Name = StatsName[0], Value = MaxStats.Damage > 0 ?( (float)info.Damage/(float)MaxStats.Damage) : 0 }, 
            new Stats{ Name = StatsName[1], Value = MaxStats.MaxDispersion > 0 ? (1-(info.MaxDispersion/MaxStats.MaxDispersion)) : 1}, 
            new Stats{ Name = StatsName[2], Value = MaxStats.MaxCountAmmoInCage > 0 ?( ((float)info.MaxCountAmmoInCage/(float)MaxStats.MaxCountAmmoInCage)) : 0 }
        };
    }

    /// <summary>
    /// Must hold at least three names before ViewStats runs, because it reads positions 0 to 2.
    /// </summary>
    public static string[] StatsName;
}
