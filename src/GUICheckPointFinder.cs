using UnityEngine;

/// <summary>
/// The tutorial's first on-screen finder of the active checkpoint. TutorialMissionController keeps
/// it in its arrow field but points the way through CheckPointArrow (arrow2).
/// </summary>
public class GUICheckPointFinder : MonoBehaviour
{
}
