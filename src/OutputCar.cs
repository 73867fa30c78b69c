/// <summary>
/// Для обработки задач на машине - получаем здесь параметры машины
/// </summary>
public struct OutputCar
{
	/// <summary>
	/// Состояние скорости машины
	/// </summary>
	public float speed;
}
