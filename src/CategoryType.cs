/// <summary>
/// Item categories vehicles, weapons, clothes and gems; LAST has value 4, which equals their count.
/// </summary>
public enum CategoryType
{
	VEHICLES,
	WEAPONS,
	CLOTHES,
	GEMS,
	LAST
}
