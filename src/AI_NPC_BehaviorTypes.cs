/// <summary>
/// Поведения NPC под особыми именами: Devil - агрессивный, сам ищет драку.
/// </summary>
public static class AI_NPC_BehaviorTypes
{
	public const NPC_AI_MBehavior Devil = NPC_AI_MBehavior.Aggresive;
}
