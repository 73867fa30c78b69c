using UnityEngine;

/// <summary>
/// The tutorial's opening cut scene as TutorialMissionController names it; the scene itself is
/// staged by TutCutscene1.
/// </summary>
public class CutScene_1 : MonoBehaviour
{
}
