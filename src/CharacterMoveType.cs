/// <summary>
/// Character movement types; CharacterWaterState, with only None, is declared in the same file.
/// </summary>
public enum CharacterMoveType
{
	None,
	Linear,
	Free2D,
	Cover,
}

public enum CharacterWaterState
{
    None,
}
