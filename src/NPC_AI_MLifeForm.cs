/// <summary>
/// NPC life form: Human 0 or Other 1.
/// </summary>
public enum NPC_AI_MLifeForm
{
	Human =0,
  	Other=1,
}
