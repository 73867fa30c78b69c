/// <summary>
/// NullTask is 5, not 0, so an unset task reads as TaskDeath.
/// </summary>
public enum AI_NPC_SimpleTasks
{
	TaskDeath        = 0, 	// задача смерти - самая простая с анимациёй - твердящая о смерти
	TaskCarPushMe    = 1,	// задача толкнуть либо машину, либо его самого
	TaskInverseLine  = 2,   // обратная линия - то есть начнет обратку и по окончании обнулится и станет нормальной
	TaskLostLine     = 3,   // когда линия перестанет влиять на поведение не работать с ней
	TaskExitCar      = 4,
	NullTask         = 5,   // Пустое значение
}
