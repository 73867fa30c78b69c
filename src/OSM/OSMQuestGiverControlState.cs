/*
 * Three quest giver control states. Exit is zero, so it is the default value.
 */
namespace OSM
{
    public enum OSMQuestGiverControlState
    {
        Exit,
        Enter,
        Wait
    }
}
