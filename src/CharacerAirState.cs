/// <summary>
/// Air states for a character: none, falling or jumping.
/// </summary>
public enum CharacerAirState
{
    None,
    Fall,
    Jump,
}
