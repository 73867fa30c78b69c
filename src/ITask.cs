/// <summary>
/// Task that starts from a value of type T, can be released or broken, and reports an integer
/// state.
/// </summary>
public interface ITask<T>
{
	void TaskStart(T task);
	void TaskRelease();
	void TaskBreak();
    int GetState();
}
