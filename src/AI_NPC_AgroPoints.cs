/// <summary>
/// Values are explicit, and Null is 6 rather than 0, so an unset field reads as Agro_TakeDMG.
/// </summary>
public enum AI_NPC_AgroPoints
{
	Agro_TakeDMG          = 0, // агресия на того кто шкодит персонажу
	Agro_FirstDMG         = 1, // если первый что по нему попал он ответит
	Agro_HearsShoot       = 2, // если в округе персонажа стреляют
	Agro_StealVenchile    = 3, // если украли его средство перемещения
	Agro_Something        = 4,
	Agro_PushHim          = 5, // при просьбе толкнуть меня если довериться (не страх) учитывает Danager1Count
	Null                  = 6, // пустое значение
}
