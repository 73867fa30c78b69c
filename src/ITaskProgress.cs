/// <summary>
/// Reports a task as complete or as failed.
/// </summary>
public interface ITaskProgress<T>  
{
	void TaskComplete();
	void TaskFail();
}
