/// <summary>
/// Все сценарии которые будут выбераться на просторах
/// </summary>
public enum AI_NPC_FreedomScenario
{
	/// <summary>
	/// Null is 0 and the members after it take 1 to 8 in order, so inserting one shifts every later
	/// value.
	/// </summary>
	Null                  = 0, // пустое значение
	ScenarioWalkOnCity,        // ходит вокруг
	ScenarioAgressiveAttack,   // бежит на быстрáдку
	ScenarioLookAtTF,          // стоит на месте и поглядывает на таргет
	ScenarioPushWithTarget,    // бежит вместе с таргетом
	ScenarioStopAndAfterSay,   // стоит на месте 1 Сек - скажет фразу и бросится на враг
	ScenarioSaySomething,      // заскучал с вами стоит скучает
	ScenarioIdle,              // простоя
	ScenarioDefaulTask,        // Обработка дефолтных задач - что бы не пользоваться командами а отдать работу соответствующей задачи - которая должна закончиться установкой свободы

}
