/// <summary>
/// типы ордера для выхода
/// </summary>
public enum AI_NPC_ExitOrderTypo
{
	/// <summary>
	/// SwitchState is 0, so an unset exit order means switch state.
	/// </summary>
	SwitchState      = 0, // переключить на соответствующий ордеру стейт - например квест
	ExitToRelevant   = 1, // переключиться до предыдущих состояний
	OnlyExit         = 2, // переключаеться до первых состояний
}
