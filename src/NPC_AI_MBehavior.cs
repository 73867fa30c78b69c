/// <summary>
/// NPC behaviour: aggressive 0, neutral 1, cowardly 2, and ItsEmpty 3.
/// </summary>
public enum NPC_AI_MBehavior
{
	Aggresive = 0,
	Neutral = 1,
	Cowardly = 2,
	ItsEmpty = 3,
}
