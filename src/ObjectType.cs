/// <summary>
/// Object types for four shop kinds and a house; LAST has value 5, which equals their count.
/// </summary>
public enum ObjectType
{
	WEAPON_SHOP,
    MASKS_SHOP,
	HOUSE,
    CARS_SHOP,
    CLOTHES_SHOP,
    LAST
}
