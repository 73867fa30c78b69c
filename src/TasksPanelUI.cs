using System;
using UnityEngine;
using OSM;

/// <summary>
/// The panel of the current task: each time it opens it shows the running side mission on its
/// card (or hides the card when none runs). The card's skip button starts the task again from
/// its quest giver.
/// </summary>
public class TasksPanelUI : MonoBehaviour
{
    /// <summary>
    /// Told when a task is skipped: the quest givers then ignore entries for a moment (lockZone).
    /// </summary>
    public static event Action LockZone;
    public static bool lockZone;

    public MissionTaskPanel Task;

    void OnEnable()
    {
        MissionTaskInfo info = new MissionTaskInfo();
        if (OSMMissionControl.GetInfoFromCurrentTask(ref info))
        {
            Task.Show(this);
            Task.Show(info);
        }
        else
        {
            Task.Hide();
        }
    }

    public void ClickSkipButton()
    {
        if (LockZone != null) LockZone();
        OSMMissionControl.RestartMission();
        Task.Hide();
    }
}
