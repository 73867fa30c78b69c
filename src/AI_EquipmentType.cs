/// <summary>
/// Values are explicit from 0 to 2, and MeleeWeap is the default.
/// </summary>
public enum AI_EquipmentType
{
	MeleeWeap = 0, // оружие ближнего боя
	RangeWeap = 1, // оружие дальнего боя
	OtherWeap = 2, // какой-то другой вид оружия
}
