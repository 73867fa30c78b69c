/*
 * Turns task notifications into analytics strings and passes them to UserAnalytics.SendEvent.
 * Every handler, named or explicit ITaskEventsHandler, goes through HandleTaskEvent.
 * HandleTaskEvent remembers the last event, so a task last seen at START is reported as ABANDONED
 * when another task starts or the component is destroyed. One StringBuilder holds the fixed prefix
 * and is trimmed back to it after each message.
 */
using System.Text;
using UnityEngine;

public class OSMAnalytics : MonoBehaviour, ITaskEventsHandler {
    public string MessageTag = "OSM"; // сообщение перед блоком '{...} '
    public string SeparateTag = ":"; //разделитель между тэгом и блоком '{...}'
    public string LeftSeparateMsg = "{ "; // левый деленитель между тэгом и сообщением в блоке '{...}'
    public string RightSeparateMsg = " }"; // правый деленитель между тэгом и сообщением в блоке '{...}'
    public string SeparateBetweenMsg = " "; // разделитель между сообщениями в блоке '{...}'
    public bool AddTypeMission = true; //добавлять 'миссия' или 'челендж' в блок '{...}'
    public int BeginCapacity = 100; //начальный размер StringBuilder для сообщения

    private StringBuilder messageBuilder;
    /// <summary>
    /// Builder length just after the prefix; each message is cut back to this point.
    /// </summary>
    private int prefixLength;
    private TaskParams lastTask;

    void AppendMessagePrefix() {
        messageBuilder.Append(MessageTag).Append(SeparateTag).Append(LeftSeparateMsg);
        prefixLength = messageBuilder.Length;
    }

    void Awake() {
        messageBuilder = new StringBuilder(BeginCapacity);
        AppendMessagePrefix();
    }

    void OnDestroy() {
        ReportAbandonIfStarted();
    }

    #region реализация интерфейса ITaskEventsHandler
    public void AAAAAAAAAAAAAAAAAca(TaskParams taskParams) { // SChallengeStart
        HandleTaskEvent(ref taskParams);
    }

    public void AAAAAAAAAAAAAAAAAAAmc(TaskParams taskParams) { // SChallengeEnd
        HandleTaskEvent(ref taskParams);
    }

    public void AAAAAAAAAAAAAAAAAAmn(TaskParams taskParams) { //SMissionStart
        HandleTaskEvent(ref taskParams);
    }

    public void AAAAAAAAAAAAAAAAAAbu(TaskParams taskParams) { //SMissionEnd
        HandleTaskEvent(ref taskParams);
    }

    public void AAAAAAAAAAAAAAAAAms(TaskParams taskParams) { //SAbandon
        HandleTaskEvent(ref taskParams);
    }

    void ITaskEventsHandler.OnTaskStart(TaskParams taskParams) { HandleTaskEvent(ref taskParams); }
    void ITaskEventsHandler.OnTaskUpdate(TaskParams taskParams) { HandleTaskEvent(ref taskParams); }
    void ITaskEventsHandler.OnTaskComplete(TaskParams taskParams) { HandleTaskEvent(ref taskParams); }
    void ITaskEventsHandler.OnTaskFail(TaskParams taskParams) { HandleTaskEvent(ref taskParams); }
    void ITaskEventsHandler.OnTaskCancel(TaskParams taskParams) { HandleTaskEvent(ref taskParams); }
    #endregion

    /// <summary>
    /// With the defaults, name T1 and state COMPLETE give "OSM:{ T1 COMPLETE }"; with
    /// AddTypeMission off, the name is left out.
    /// </summary>
    void SendTaskEvent(string taskName, string state) {
        if (AddTypeMission)
            messageBuilder.Append(taskName).Append(SeparateBetweenMsg);
        messageBuilder.Append(state).Append(RightSeparateMsg);
        string message = messageBuilder.ToString(0, messageBuilder.Length);
        // The trim happens before the empty check, so the builder is reset even when nothing is
        // sent.
        messageBuilder.Remove(prefixLength, messageBuilder.Length - prefixLength);
        if (string.IsNullOrEmpty(message)) return;
        UserAnalytics.SendEvent(message);
    }

    void ReportAbandonIfStarted() {
        if (lastTask.State == TaskDefStates.START)
            SendTaskEvent(lastTask.Name, TaskDefStates.ABANDONED.ToString());
    }


    void HandleTaskEvent(ref TaskParams task) {
        // Checked before lastTask is overwritten. If task A started and task B now starts, A is
        // reported as ABANDONED before B's own event.
        if (task.State == TaskDefStates.START)
            ReportAbandonIfStarted();
        lastTask = task;
        SendTaskEvent(lastTask.Name, TaskParams.GetStateString(task.State));
    }
}
