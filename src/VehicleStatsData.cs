using UnityEngine;

public class VehicleStatsData<T> : TemplateData<T> where T : VehicleStatsInfo
{
    public VehicleStatsData(int id, T maxStats, T[] items) : base(id, maxStats, items)
    {
    }

    public string[] StatsName { get; set; }

    /// <summary>
    /// MaxStats is expected to hold the best figures of the set, so ratings stay within 0 to 1.
    /// </summary>
    public override Stats[] ViewStats(T typeWI)
    {
        string[] statsName = StatsName;

        // Ratings come out in a fixed order: health, speed, control. StatsName must hold at least
        // three names, or indexing throws.
        return new Stats[3]
        {
            new Stats()
            {
                Name = statsName[0],
                Value = PrilaVan.MaxHealth > 0 ? typeWI.MaxHealth / PrilaVan.MaxHealth : 0
            },
            new Stats()
            {
                Name = statsName[1],
                Value = PrilaVan.MaxSpeed > 0 ? typeWI.MaxSpeed / PrilaVan.MaxSpeed : 0
            },
            new Stats()
            {
                Name = statsName[2],
                Value = PrilaVan.MaxControl > 0 ? typeWI.MaxControl / PrilaVan.MaxControl : 0
            },
        };
    }
}

public class CarStatsData : VehicleStatsData<CarStatsInfo>
{
    public CarStatsData(int id, CarStatsInfo maxStats, CarStatsInfo[] items) : base(id, maxStats, items)
    {
    }
}

public class MotoStatsData : VehicleStatsData<MotoStatsInfo>
{
    public MotoStatsData(int id, MotoStatsInfo maxStats, MotoStatsInfo[] items) : base(id, maxStats, items)
    {
    }
}
