/*
 * Map icon priority levels with explicit values 0, 100, 1000 and 10000, so they compare and sort
 * numerically.
 */
namespace GameMaps
{
    public enum PriorityMapIcon
    {
        Default = 0,
        Medium = 100,
        High = 1000,
        Mission = 10000
    }
}
