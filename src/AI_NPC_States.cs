/// <summary>
/// Основные состояния для поведения
/// </summary>
public enum AI_NPC_States
{
	/// <summary>
	/// CurrentState is 0, so a zero-initialised field means CurrentState, not NullState.
	/// </summary>
	CurrentState    = 0,		// текущее состояние в данный момент
	FearState       = 1,		// состояние страха
	FightingState   = 2,	    // боевое состояние
	FreedomState    = 3,		// свободное состояние
	NullState       = 4,		// пустое значение
}
