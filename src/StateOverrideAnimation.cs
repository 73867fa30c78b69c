/// <summary>
/// Whether an animation state is overridden. Override is zero, so it is the default.
/// </summary>
public enum StateOverrideAnimation
{
    Override,
    None
}
