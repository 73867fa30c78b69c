/*
 * Parameterless void delegate, used as the type of the waypoint task events.
 */
namespace PrilaVan
{
    public delegate void WaypointEvent();
}
