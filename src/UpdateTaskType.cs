/// <summary>
/// The task updates that may show an ad (OSM_AD). PriorityADForTaskStates keys its ads by
/// TaskDefStates, so each update carries the value of the task state it belongs to.
/// </summary>
public enum UpdateTaskType : byte
{
	TaskStart = (byte)TaskDefStates.START,
	TaskSuccess = (byte)TaskDefStates.COMPLETE,
	TasksCheckProgress = (byte)TaskDefStates.CANCEL,
	TaskFail = (byte)TaskDefStates.FAIL
}
