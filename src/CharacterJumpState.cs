/// <summary>
/// A single Jump state at 0; LAST is 1, which equals the count.
/// </summary>
public enum CharacterJumpState
{
    Jump,
    LAST,
}
