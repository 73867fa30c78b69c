/*
 * Mission icon categories, numbered in declaration order from Courier at zero.
 */
namespace OSM
{
    public enum OSMIconMission
    {
        Courier,
        Car,
        Kill,
        CrushTruck,
        Cops,
        Race
    }
}
