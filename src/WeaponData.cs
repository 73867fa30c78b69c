public class WeaponData : TemplateData<WeaponInfo>
{
    public WeaponData(int ID, WeaponInfo maxStats, WeaponInfo[] items) : base(ID, maxStats, items)
    {
    }

    /// <summary>
    /// Scales each stat against MaxStats into 0–1, e.g. damage 30 of max 60 gives 0.5. Dispersion
    /// is inverted so lower spread scores higher. A zero max gives 0, or 1 for dispersion.
    /// </summary>
    public override Stats[] ViewStats(WeaponInfo info)
    {
        return new[]
        {
            new Stats{ Name = StatsName[0], Value = PrilaVan.Damage > 0 ?( (float)info.Damage/(float)PrilaVan.Damage) : 0 }, 
            new Stats{ Name = StatsName[1], Value = PrilaVan.MaxDispersion > 0 ? (1-(info.MaxDispersion/PrilaVan.MaxDispersion)) : 1}, 
            new Stats{ Name = StatsName[2], Value = PrilaVan.MaxCountAmmoInCage > 0 ?( ((float)info.MaxCountAmmoInCage/(float)PrilaVan.MaxCountAmmoInCage)) : 0 }
        };
    }

    public static string[] StatsName;
}
