/*
 * Scales a vehicle's health, speed and control against MaxStats into three named ratios; the car
 * and moto types only fix the stats type and take their items as a list of arguments.
 */
using UnityEngine;

public class VehicleStatsData<T> : TemplateData<T> where T : VehicleStatsInfo
{
    public VehicleStatsData(int id, T maxStats, T[] items) : base(id, maxStats, items)
    {
    }

    public string[] StatsName { get; set; }

    /// <summary>
    /// StatsName needs at least three names or indexing throws. Speed 50 against a max of 100 gives
    /// 0.5; a max of zero or less gives 0 instead of dividing, and values above max stay uncapped.
    /// </summary>
    public override Stats[] ViewStats(T typeWI)
    {
        string[] statsName = StatsName;

        return new Stats[3]
        {
            new Stats()
            {
                Name = statsName[0],
                Value = MaxStats.MaxHealth > 0 ? typeWI.MaxHealth / MaxStats.MaxHealth : 0
            },
            new Stats()
            {
                Name = statsName[1],
                Value = MaxStats.MaxSpeed > 0 ? typeWI.MaxSpeed / MaxStats.MaxSpeed : 0
            },
            new Stats()
            {
                Name = statsName[2],
                Value = MaxStats.MaxControl > 0 ? typeWI.MaxControl / MaxStats.MaxControl : 0
            },
        };
    }
}

public class CarStatsData : VehicleStatsData<CarStatsInfo>
{
    public CarStatsData(int id, CarStatsInfo maxStats, params CarStatsInfo[] items) : base(id, maxStats, items)
    {
    }
}

public class MotoStatsData : VehicleStatsData<MotoStatsInfo>
{
    public MotoStatsData(int id, MotoStatsInfo maxStats, params MotoStatsInfo[] items) : base(id, maxStats, items)
    {
    }
}
