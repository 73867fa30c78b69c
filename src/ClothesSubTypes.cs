/// <summary>
/// Clothing subtypes: costume, masks or special.
/// </summary>
public enum ClothesSubTypes
{
	COSTUME,
	MASKS,
	SPECIAL
}
