/// <summary>
/// A walker's lane, its current point index, and whether its direction is inverted.
/// </summary>
public struct WalkerDirectionInfo
{
    public LaneController lane;
    public int curPoint;
    public bool inverseDirection;
}
