/// <summary>
/// Three NPC voices numbered 0 to 2, plus ItsEmpty at 3.
/// </summary>
public enum NPC_AI_MVoiceSelector
{
	Voice1 = 0,
	Voice2 = 1,
	Voice3 = 2,
	ItsEmpty = 3,
}
