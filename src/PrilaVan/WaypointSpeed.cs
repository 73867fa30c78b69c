/*
 * Waypoint speed levels: none, half or full. None is the default.
 */
namespace PrilaVan
{
    [System.Serializable]
    public enum WaypointSpeed
    {
        None,
        Half,
        Full
    }
}
