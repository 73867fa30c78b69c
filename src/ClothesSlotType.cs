/// <summary>
/// Clothing slots: head, body, arms, legs, left hand, right hand and back.
/// </summary>
public enum ClothesSlotType
{
	HEAD,
	BODY,
	ARMS,
	LEGS,
	LEFTHAND, 
	RIGHTHAND,
	BACK,
}
