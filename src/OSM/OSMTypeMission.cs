/*
 * Eight mission types covering combat, theft, survival, delivery and races, numbered from zero.
 */
namespace OSM
{
    public enum OSMTypeMission
    {
        KillingPeople,
        CrushTruck,
        StealingCars,
        Survival,
        Courier,
        Rampage,
        AutoRace,
        MotoRace,
    }
}
