/// <summary>
/// Cover states: none, Stay, and out to the right, to the left or upward.
/// </summary>
public enum CharacterCoverState
{
    None,
    Stay, 
    RightOut, 
    LeftOut,
    UpOut,
}
