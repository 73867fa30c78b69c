/*
 * Receives task lifecycle events through ITaskEventsHandler and turns each one into a TryShowAd
 * request on the serialized PriorityADForTaskStates, passing the matching UpdateTaskType value
 * cast to byte. Awake initialises that component before any event can reach it.
 */
using UnityEngine;

public class OSM_AD : MonoBehaviour, ITaskEventsHandler
{
	#region Privates

	[SerializeField] PriorityADForTaskStates ad;
    #endregion
    private void Awake() => ad.Initialise();
    public void TaskStart(TaskParams Params) => ad.TryShowAd((byte)UpdateTaskType.TaskStart);
    public void TaskSuccess(TaskParams Params) => ad.TryShowAd((byte)UpdateTaskType.TaskSuccess);
    /// <summary>
    /// Progress updates request no ad and only log the type name.
    /// </summary>
    public void TaskProgress(TaskParams Params) => Debug.Log(GetType() + " NONE(CHECK!)");
    public void TaskСheckProgress(TaskParams taskParams) => ad.TryShowAd((byte)UpdateTaskType.TasksCheckProgress);
    public void TaskFail(TaskParams Params) => ad.TryShowAd((byte)UpdateTaskType.TaskFail);

    void ITaskEventsHandler.OnTaskStart(TaskParams taskParams) => TaskStart(taskParams);
    void ITaskEventsHandler.OnTaskUpdate(TaskParams taskParams) => TaskProgress(taskParams);
    void ITaskEventsHandler.OnTaskComplete(TaskParams taskParams) => TaskSuccess(taskParams);
    void ITaskEventsHandler.OnTaskFail(TaskParams taskParams) => TaskFail(taskParams);
    /// <summary>
    /// A cancelled task is reported as the check-progress state, not as a failure.
    /// </summary>
    void ITaskEventsHandler.OnTaskCancel(TaskParams taskParams) => TaskСheckProgress(taskParams);
}
