/// <summary>
/// Environment a character is in: ground, air or water.
/// </summary>
public enum EnvironmentCharacterState
{
	Ground,
	Air,
	Water,
}
