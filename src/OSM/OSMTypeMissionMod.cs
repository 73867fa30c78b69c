/*
 * Whether a mission runs against a timer. Timed is zero, so it is the default.
 */
namespace OSM
{
    public enum OSMTypeMissionMod
    {
        Timed,
        NoTimed
    }
}
