/// <summary>
/// Drop kinds for a character: money, gems or a weapon.
/// </summary>
public enum CharacterDropType
{
	Money,
	Gems,
	Weapon,
}
