using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Leads the player through the tutorial's lessons and reports each one by an event. Once
/// enabled it waits for the player to turn the camera by LookCm centimetres of drag on the touch
/// pad, then to walk MoveSeconds with the joystick, and then shows the tutorial's first
/// checkpoint. The lessons of the cover fight are reported by TutorialCoverSystem through
/// PlayerShooting, ButtonFire and ReloadButton; its start and end come from that system's events.
/// Each lesson shows its hint (a prefab of PrefabsData) over the game panel in ImageViewer.
/// </summary>
public class TutorialHandler : MonoBehaviour
{
	public static TutorialHandler I;

	public float LookCm = 3f;

	public float MoveSeconds = 1f;

	/// <summary>
	/// The player has picked a target and shoots.
	/// </summary>
	public bool shooting;

	public event UnityAction OnLooktutorialStart;
	public event UnityAction OnLooktutorialComplete;
	public event UnityAction OnMovetutorialComplete;
	public event UnityAction OnCombatTutorial;
	public event UnityAction OnTargetTutComplete;
	public event UnityAction OnMoveTutComplete;
	public event UnityAction OnEventFirstMoveInCoverSystem;
	public event UnityAction OnEndPart2Tutorial;

	/// <summary>
	/// 0 not begun, 1 turning the camera, 2 walking, 3 both lessons done.
	/// </summary>
	int step;

	float progress;

	GameObject hint;

	void Awake()
	{
		I = this;
	}

	void Start()
	{
		if (TutorialCoverSystem.I != null)
		{
			TutorialCoverSystem.I.StartShootingTutor += CombatTutorial;
			TutorialCoverSystem.I.OnCombatEnd += EndPart2;
		}
	}

	void Update()
	{
		if (step == 0)
		{
			step = 1;
			ShowHint("LookTut");
			if (OnLooktutorialStart != null) OnLooktutorialStart();
		}
		else if (step == 1)
		{
			progress += Mathf.Abs(TouchPad.I.PublicMotionPoint.x);
			if (progress >= LookCm)
			{
				step = 2;
				progress = 0f;
				ShowHint("WalkTut");
				if (OnLooktutorialComplete != null) OnLooktutorialComplete();
			}
		}
		else if (step == 2)
		{
			if (MobileJoystick.I.MotionPoint != Vector2.zero)
				progress += Time.deltaTime;
			if (progress >= MoveSeconds)
			{
				step = 3;
				ShowHint(null);
				if (OnMovetutorialComplete != null) OnMovetutorialComplete();
				TutorialMissionController.Instance.FirstCheckpoint();
			}
		}
	}

	/// <summary>
	/// The player has picked the enemy to shoot: the aiming lesson is done.
	/// </summary>
	public void PlayerShooting()
	{
		shooting = true;
		ShowHint("ShootTut");
		if (OnTargetTutComplete != null) OnTargetTutComplete();
	}

	/// <summary>
	/// The first enemy has been shot from cover: the cover lesson is done.
	/// </summary>
	public void ButtonFire()
	{
		ShowHint("MoveTut");
		if (OnMoveTutComplete != null) OnMoveTutComplete();
	}

	/// <summary>
	/// The player has run to the next cover for the first time.
	/// </summary>
	public void ReloadButton()
	{
		ShowHint(null);
		if (OnEventFirstMoveInCoverSystem != null) OnEventFirstMoveInCoverSystem();
	}

	void CombatTutorial()
	{
		TutorialCoverSystem.I.StartShootingTutor -= CombatTutorial;
		ShowHint("TargTut");
		if (OnCombatTutorial != null) OnCombatTutorial();
	}

	void EndPart2()
	{
		TutorialCoverSystem.I.OnCombatEnd -= EndPart2;
		if (OnEndPart2Tutorial != null) OnEndPart2Tutorial();
	}

	/// <summary>
	/// The hint of the lesson in place of the last one; null leaves none.
	/// </summary>
	void ShowHint(string prefab)
	{
		if (hint != null)
			Destroy(hint);
		hint = null;
		if (prefab == null)
			return;
		hint = Instantiate(PrefabsData.Get(prefab));
		hint.transform.SetParent(ImageViewer.I.Places[(int)ImageViewerPlace.AfterGamePanel], false);
	}
}
