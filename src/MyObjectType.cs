/// <summary>
/// Object types SHOP and HOUSE; LAST has value 2, which equals their count.
/// </summary>
public enum MyObjectType
{
	SHOP,
	HOUSE,
	LAST
}
