/// <summary>
/// Callback set for a task's lifecycle: start, update, complete, fail and cancel, each receiving
/// TaskParams.
/// </summary>
public interface ITaskEventsHandler
{
	void OnTaskStart(TaskParams taskParams);

	void OnTaskUpdate(TaskParams taskParams);

	void OnTaskComplete(TaskParams taskParams);

	void OnTaskFail(TaskParams taskParams);

	void OnTaskCancel(TaskParams taskParams);
}
