/// <summary>
/// NPC gender: Male 0, Female 1, ItsEmpty 2.
/// </summary>
public enum NPC_AI_MGender
{
	Male=0,
	Female=1,
	ItsEmpty=2,
}
