/// <summary>
/// Whether a cast keeps the first hit or all of them.
/// </summary>
public enum PhysicsCountCast
{
    One,
    All
}
