namespace PrilaVan
{
    /// <summary>
    /// What a waypoint is checked against: each waypoint reads the data type it knows (a position,
    /// a vehicle, a target) and ignores the others.
    /// </summary>
    public interface IData
    {
    }
}
