/// <summary>
/// Null is 0 here, so an unset scenario reads as Null.
/// </summary>
public enum AI_NPC_FearScenario
{
	Null                       = 0,   //	пустое значение
	ScenarioFearAndLineRun     = 1,   // если вы убежали за угол - не вернеться смолоду
	ScenarioFearStopAndScream  = 2,	  // если надумал бежать - раздумает :)
	ScenarioFearAndNotLineRun  = 3,	  // будет набегать и прятаться за угол NBNB наследует сценарий выше
	ScenarioRandomFear         = 4,	  // игнорит линии страха и бегает само - бегалового
}
