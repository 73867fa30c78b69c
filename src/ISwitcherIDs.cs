/// <summary>
/// Maps one integer id to another, passing it out and returning a bool.
/// </summary>
public interface ISwitcherIDs
{
    bool OneIdToOtherId(int id, out int otherID);
}
