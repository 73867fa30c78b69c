/*
 * Contract for an action performed on a character at a given waypoint.
 */
namespace PrilaVan
{
    public interface IWaypointBehaviour
    {
        void DoAction(CharacterInfo character, SimpleWaypoint task);
    }
}
