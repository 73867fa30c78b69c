/// <summary>
/// Values are implicit: Null is 0 and ScenarioFight is 1.
/// </summary>
public enum AI_NPC_FightScenario
{
	Null,			  // нулевой сценарий
	ScenarioFight,	  // сражаемся
}
