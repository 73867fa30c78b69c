/// <summary>
/// Gift kinds, HEALTH through TANK, numbered 0 to 8.
/// </summary>
public enum GiftType
{
	HEALTH,
	ARMOR,
	AMMO,
	COP_STARS,
	UNIQUE_CAR,
	UNIQUE_GUN,
	HULK_GLOVES,
	MONEY,
    TANK
}
