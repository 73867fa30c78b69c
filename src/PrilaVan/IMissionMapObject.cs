namespace PrilaVan
{
    /// <summary>
    /// A waypoint's mark on the map, shown only while the mission needs it.
    /// </summary>
    public interface IMissionMapObject
    {
        void EnableMap();
        void DisableMap();
    }
}
