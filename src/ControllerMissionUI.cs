using UnityEngine;

/// <summary>
/// The labels that tell how a mission ended.
/// </summary>
public class ControllerMissionUI : MonoBehaviour
{
    public UIMissionCompletedInfo Completed;
    public UIMissionFailedInfo Failed;

    /// <summary>
    /// Takes the labels of the last mission away (a new mission starts, the player respawns).
    /// </summary>
    public void FailMission()
    {
        Completed.Active(false);
        Failed.Active(false);
    }
}
