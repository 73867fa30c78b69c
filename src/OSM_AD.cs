using UnityEngine;

/// <summary>
/// Each task event passes its UpdateTaskType, cast to byte, to ad.ShowAD; TaskProgress only logs.
/// </summary>
public class OSM_AD : MonoBehaviour, ITaskEventsHandler
{
	#region Privates

	[SerializeField] PriorityADForTaskStates ad;
    #endregion
    private void Awake() => ad.Awake();
    public void TaskStart(TaskParams Params) => ad.ShowAD((byte)UpdateTaskType.TaskStart);
    public void TaskSuccess(TaskParams Params) => ad.ShowAD((byte)UpdateTaskType.TaskSuccess);
    public void TaskProgress(TaskParams Params) => Debug.Log(GetType() + " NONE(CHECK!)");
    public void TaskСheckProgress(TaskParams taskParams) => ad.ShowAD((byte)UpdateTaskType.TasksCheckProgress);
    public void TaskFail(TaskParams Params) => ad.ShowAD((byte)UpdateTaskType.TaskFail);
}
