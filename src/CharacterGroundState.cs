/// <summary>
/// Ground states none, move, fall, jump and fight, valued 0 through 4.
/// </summary>
public enum CharacterGroundState
{
    None,
    Move,
    Fall,
    Jump,
	Fight,
}
