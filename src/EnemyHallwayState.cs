/// <summary>
/// Возможные состояния одного спавн пойнта
/// </summary>
public enum EnemyHallwayState
{
	/// <summary>
	/// Гененрация таймера
	/// </summary>
	PREPARE,
	
	/// <summary>
	/// Работает и спавнит врагов
	/// </summary>
	ACTIVE,
	
	/// <summary>
	/// Пересоздание объекта
	/// </summary>
	DEAD,
}
