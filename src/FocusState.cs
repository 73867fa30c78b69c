/// <summary>
/// Two-valued state, Focus or UnFocus, for code that tracks a focus toggle.
/// </summary>
public enum FocusState
{
    Focus,
    UnFocus
}
