public interface IState
{
	/// <summary>
	/// Start, Update and Exit take no arguments, and Finish can only be read.
	/// </summary>
	void Start();       // старт состояния
	void Update();      // обновление состояния
	void Exit();        // выход из состояния
	bool Finish { get;} // сигнал о завершении работы
}
