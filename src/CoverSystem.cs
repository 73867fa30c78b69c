/*
 * Runs a cover-based firefight. When the player enters this object's trigger, input is taken away
 * and the AI walker moves the character to a cover point. Each combat line pairs an ordered row of
 * cover points with the enemies that must die before the next line is used. Each fixed step,
 * RotateAndShoot reads the touch pad and the held shoot button. It then fires at the enemy picked
 * by ClickCheck or steps the character one cover point along the row. Enemy deaths re-check the
 * line, advance to the next one and, after the last, restore normal control and disable the
 * component.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CoverSystem : MonoBehaviour
{
	/// <summary>
	/// One stage of the fight: the character moves between linePoints by index, and the stage ends
	/// once every entry in lineEnemies reports dead.
	/// </summary>
	[Serializable]
	public struct CoverLine
	{
		public CoverPoint[] linePoints;

		public EnemyDude[] lineEnemies;

		public float cameraPos;

		private bool isComplete;
	}

	/// <summary>
	/// A reference object whose flag records whether TapShooting was already raised for the current
	/// burst of firing.
	/// </summary>
	private class ClickHoldState
	{
		public bool isShooting;
	}

	/// <summary>
	/// Index the character is sent to on trigger entry and the first value of lastCoverPoint, so it
	/// must be below the first line's linePoints length.
	/// </summary>
	public int defaultStartingPointIndex;

	public GameObject joystick;

	public GameObject lookTpad;

	public GameObject player;

	public Camera TPCam;

	public TargeterController targeter;

	public CoverControlTouchPad tpad;

	public CoverLine[] combatLines;

	/// <summary>
	/// True from the first Follow call until CombatStopManual; while set, FixedUpdate calls
	/// RotateAndShoot instead of Follow.
	/// </summary>
	private bool isMoveItBitch;

	private bool isLocked;

	/// <summary>
	/// Gate flags set by the Enter...State methods: coverTall blocks moving to a higher cover
	/// index, coverTallR blocks moving lower, each of the three tall flags also gates firing from
	/// one cover type, and coverLow blocks the tutorial click path.
	/// </summary>
	private bool coverTall;

	private bool coverTallR;

	private bool coverTallL;

	private bool coverLow;

	/// <summary>
	/// True while the character walks to a cover point; RotateAndShoot does nothing until
	/// OnReachTargetCover clears it.
	/// </summary>
	private bool isCoverStable = true;

	private bool isEnemyLocked;

	/// <summary>
	/// False on the first firing step after a pause, so the enemy-based aim point is only computed
	/// from the next step on.
	/// </summary>
	private bool isReadyToShoot;

	private int currentLine;

	private int lastCoverPoint;

	private float SHAKE_COOLDOWN;

	private Vector2 lastScreenPosition;

	private Vector3 blind;

	private Vector3 lookAt;

	private Quaternion lastRotation;

	/// <summary>
	/// Enemy chosen by ClickCheck; null switches RotateAndShoot from firing to moving between cover
	/// points.
	/// </summary>
	private GameObject screenPointEnemy;

	private CoverPoint currentCoverPoint;

	private FreeLookCam tpCam;

	private CoverCombatMainCharController charCont;

	private ThirdPersonCharacter charCon;

	public GameObject ShootButton;

	private EventTrigger triggerButton;

	private ImprovedAICharacterControl AICharCtrl;

	private Transform playerTransform;

	private bool isShootingMode;

	private ClickHoldState clickHold = new ClickHoldState();

	public event UnityAction OnCombatEnd;

	public event UnityAction OnCoverLeft;

	public event UnityAction OnCoverRight;

	public event UnityAction OnCoverLow;

	public event UnityAction OnLeaveCover;

	public event UnityAction ReachTargetCover;

	public event UnityAction OnEnemyDeath;

	/// <summary>
	/// Static, so shared by every instance: TapShooting fires once per burst, GoCar1 and GoCar2 on
	/// moving up to cover index 1 or 2, and KillAllCops after the last line is cleared.
	/// </summary>
	public static event Action TapShooting;

	public static event Action GoCar1;

	public static event Action GoCar2;

	public static event Action KillAllCops;

	public event UnityAction OnCombatStart;

	/// <summary>
	/// Runs before OnEnable, so triggerButton is ready when OnEnable calls SetButton; without a
	/// ShootButton it stays null and the button methods do nothing.
	/// </summary>
	private void Awake()
	{
		if (ShootButton)
		{
			triggerButton = ShootButton.GetComponent<EventTrigger>();
		}
		AICharCtrl = player.GetComponent<ImprovedAICharacterControl>();
		playerTransform = player.transform;
	}

	private void Start()
	{
		tpCam = TPCam.GetComponentInParent<FreeLookCam>();
		tpad.gameObject.SetActive(false);
		charCont = player.GetComponent<CoverCombatMainCharController>();
		charCon = player.GetComponent<ThirdPersonCharacter>();
		lastCoverPoint = defaultStartingPointIndex;
		AICharCtrl.WasReachedTarget += OnReachTargetCover;
		for (int i = 0; i < combatLines.Length; i++)
		{
			EnemyDude[] lineEnemies = combatLines[i].lineEnemies;
			foreach (EnemyDude enemyDude in lineEnemies)
			{
				// Each enemy reports its death here and is given its line index through
				// HighLightInit.
				enemyDude.OnDeath += EnemyDeath;
				enemyDude.HighLightInit(i);
			}
		}
	}

	private void FixedUpdate()
	{
		if (isLocked && !isMoveItBitch)
		{
			Follow();
		}
		else if (isMoveItBitch)
		{
			if (SHAKE_COOLDOWN > 0f)
			{
				SHAKE_COOLDOWN -= Time.fixedDeltaTime;
			}
			RotateAndShoot();
		}
	}

	private void OnEnable()
	{
		tpad.KostilForTutorial += KostilForTutorial;
		OnCombatStart += CombatStart;
		OnCombatEnd += CombatEnd;
		SetButton();
		// Hides the shoot button until combat starts.
		CombatEnd();
	}

	private void OnDisable()
	{
		tpad.KostilForTutorial -= KostilForTutorial;
		OnCombatStart -= CombatStart;
		OnCombatEnd -= CombatEnd;
		DisableButton();
	}

	private void KostilForTutorial()
	{
		// With a zero pad value at threshold 1 and coverLow clear, enemy selection is re-run at
		// the pad's previous touch point.
		if (tpad.GetSwipeOffsetByDirection(1f) == 0 && !coverLow)
		{
			ClickCheck(tpad.PrevPoint);
		}
	}

	/// <summary>
	/// Switches to combat UI once: hands TPCam to the targeter, hides the joystick, look pad and
	/// guidance arrows, and raises OnCombatStart, which shows the shoot button through CombatStart.
	/// </summary>
	private void Follow()
	{
		if (!isMoveItBitch)
		{
			tpad.gameObject.SetActive(true);
			targeter.combatCam = TPCam;
			isMoveItBitch = true;
			lookAt = currentCoverPoint.transform.position;
			joystick.SetActive(false);
			lookTpad.SetActive(false);
			TutorialMissionController.Instance.EnableArrow(false);
			CheckPointArrow.Instance.Deactivate();
			if (this.OnCombatStart != null)
			{
				this.OnCombatStart();
			}
		}
	}

	/// <summary>
	/// Reverses Follow and restores player control. Setting enabled to false runs OnDisable, which
	/// unsubscribes handlers and clears the button triggers.
	/// </summary>
	private void CombatStopManual()
	{
		if (isMoveItBitch)
		{
			charCont.Unsheltered();
			tpad.gameObject.SetActive(false);
			TPCam.enabled = true;
			TPCam.tag = "MainCamera";
			isMoveItBitch = false;
			isLocked = false;
			joystick.SetActive(true);
			lookTpad.SetActive(true);
			AICharCtrl.WasReachedTarget -= OnReachTargetCover;
			PlayerController.I.TryInitTouches();
			FreeLookCam.I._SetState(CameraState.HANDLE);
			TutorialMissionController.Instance.EnableArrow(true);
			CheckPointArrow.Instance.Active();
			charCon.Input.DisableRotation = false;
			if (this.OnCombatEnd != null)
			{
				this.OnCombatEnd();
			}
			base.enabled = false;
		}
	}

	/// <summary>
	/// Does nothing until the character has settled in cover. With ammo, a pad value above zero or
	/// a held shoot button counts as input. With input and a selected enemy it aims and fires; with
	/// input and no enemy it can step along the line; with no input it lowers the gun and turns
	/// back to the cover. With no ammo it starts a reload.
	/// </summary>
	private void RotateAndShoot()
	{
		if (!isCoverStable)
		{
			if (charCont.gun.currentAmmo > 0)
			{
				if (tpad.GetSwipeOffsetByDirection(0.5f) > 0 || isShootingMode)
				{
					if (screenPointEnemy != null)
					{
						// Firing needs the held shoot button and a cleared gate for the cover
						// type: TALL_L checks coverTall, TALL_R checks coverTallR and LOW checks
						// coverTallL; other cover types never fire here.
						if ((currentCoverPoint.type == CoverType.TALL_L && isShootingMode && !coverTall) || (currentCoverPoint.type == CoverType.TALL_R && isShootingMode && !coverTallR) || (currentCoverPoint.type == CoverType.LOW && isShootingMode && !coverTallL))
						{
							if (isReadyToShoot)
							{
								Vector3 position = screenPointEnemy.GetComponent<EnemyDude>().targetPos.position;
								switch (currentCoverPoint.type)
								{
								case CoverType.TALL_R:
									// The two tall sides shift the aim point by 0.4 in opposite
									// directions, based on the character's right vector.
									lookAt = new Vector3(position.x - (playerTransform.right * 0.4f).x, playerTransform.position.y, position.z - (playerTransform.right * 0.4f).x);
									break;
								case CoverType.TALL_L:
									lookAt = new Vector3(position.x + (playerTransform.right * 0.4f).x, playerTransform.position.y, position.z + (playerTransform.right * 0.4f).x);
									break;
								case CoverType.TALL_B:
									break;
								case CoverType.LOW:
									lookAt = new Vector3(position.x, playerTransform.position.y, position.z);
									break;
								default:
									lookAt = new Vector3(position.x, playerTransform.position.y, position.z);
									break;
								}
							}
							// Closes a fixed fraction of the remaining angle each step: with a
							// 0.02 s fixed step, t is 0.16, so about 16% of the gap per step.
							playerTransform.rotation = Quaternion.Slerp(playerTransform.rotation, Quaternion.LookRotation(lookAt - playerTransform.position), Time.fixedDeltaTime * 8f);
							isReadyToShoot = true;
							charCont.Fire();
							// The flag is cleared only on a step with no input, so TapShooting is
							// raised once per continuous burst.
							if (!clickHold.isShooting)
							{
								clickHold.isShooting = true;
								if (CoverSystem.TapShooting != null)
								{
									CoverSystem.TapShooting();
								}
							}
						}
					}
					else
					{
						charCont.NoFire();
						// A pad value of 2 moves one point up the line and 1 moves one down,
						// bounded by the line length and the gate flags. Moving sets
						// isCoverStable, so all input waits until the AI reports arrival.
						if (tpad.GetSwipeOffsetByDirection(0.5f) == 2 && lastCoverPoint < combatLines[currentLine].linePoints.Length - 1 && !coverTall)
						{
							lastCoverPoint++;
							isCoverStable = true;
							charCont.NoCrouch();
							if (OnLeaveCover != null)
							{
								OnLeaveCover();
							}
							AICharCtrl.SetTarget(combatLines[currentLine].linePoints[lastCoverPoint].transform);
							currentCoverPoint = combatLines[currentLine].linePoints[lastCoverPoint];
							lookAt = currentCoverPoint.transform.position;
							// Depends only on the new index, so this fires on any move up to index
							// 1 or 2, in any line.
							if (lastCoverPoint == 1)
							{
								if (CoverSystem.GoCar1 != null)
								{
									CoverSystem.GoCar1();
								}
							}
							else if (lastCoverPoint == 2 && CoverSystem.GoCar2 != null)
							{
								CoverSystem.GoCar2();
							}
						}
						else if (tpad.GetSwipeOffsetByDirection(0.5f) == 1 && lastCoverPoint > 0 && !coverTallR)
						{
							lastCoverPoint--;
							isCoverStable = true;
							charCont.NoCrouch();
							if (OnLeaveCover != null)
							{
								OnLeaveCover();
							}
							AICharCtrl.SetTarget(combatLines[currentLine].linePoints[lastCoverPoint].transform);
							currentCoverPoint = combatLines[currentLine].linePoints[lastCoverPoint];
							lookAt = currentCoverPoint.transform.position;
							Debug.LogError("последняя машина");
						}
					}
				}
				else
				{
					isReadyToShoot = false;
					charCont.NoFire();
					if (!isReadyToShoot)
					{
						// Idle facing: one unit behind the cover point along its forward axis.
						lookAt = currentCoverPoint.transform.position - currentCoverPoint.transform.forward;
					}
					playerTransform.rotation = Quaternion.Slerp(playerTransform.rotation, Quaternion.LookRotation(lookAt - playerTransform.position), Time.fixedDeltaTime * 8f);
					clickHold.isShooting = false;
				}
			}
			else if (!charCont.IsReloading())
			{
				charCont.StartReload();
			}
		}
	}

	/// <summary>
	/// Advances to the next line and keeps the cover index where it fits; at index 3 with a next
	/// line of 2 points it clamps to 1. The closing OnReachedTarget call skips straight past a line
	/// whose enemies are already dead or absent.
	/// </summary>
	private void CombatWinTransition()
	{
		currentLine++;
		if (currentLine > combatLines.Length - 1)
		{
			CombatStopManual();
			if (CoverSystem.KillAllCops != null)
			{
				CoverSystem.KillAllCops();
			}
			return;
		}
		if (combatLines[currentLine].linePoints.Length - 1 < lastCoverPoint)
		{
			lastCoverPoint = combatLines[currentLine].linePoints.Length - 1;
		}
		currentCoverPoint = combatLines[currentLine].linePoints[lastCoverPoint];
		isCoverStable = true;
		charCont.Unsheltered();
		AICharCtrl.SetTarget(combatLines[currentLine].linePoints[lastCoverPoint].transform);
		lookAt = currentCoverPoint.transform.position;
		OnReachedTarget();
	}

	private void EnemyDeath()
	{
		if (this.OnEnemyDeath != null)
		{
			this.OnEnemyDeath();
		}
		// Every death re-checks the whole current line, not only the enemy that died.
		OnReachedTarget();
	}

	/// <summary>
	/// Clears the target, calls tpad.Unlocker, and advances when every enemy in the current line is
	/// dead; an empty lineEnemies counts as all dead.
	/// </summary>
	private void OnReachedTarget()
	{
		bool allDead = true;
		screenPointEnemy = null;
		targeter.target = (screenPointEnemy = null);
		tpad.Unlocker();
		EnemyDude[] lineEnemies = combatLines[currentLine].lineEnemies;
		foreach (EnemyDude enemyDude in lineEnemies)
		{
			allDead = allDead && enemyDude.IsDead();
		}
		if (allDead)
		{
			CombatWinTransition();
			Debug.LogError("какая машина");
		}
	}

	/// <summary>
	/// The first Player contact disables player input, sends the walker to the default point and
	/// turns the collider off so this runs once; the next FixedUpdate then calls Follow because
	/// isLocked is set.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			currentCoverPoint = combatLines[currentLine].linePoints[lastCoverPoint];
			isLocked = true;
			PlayerController.I.DisablingPlayer();
			AICharCtrl.SetTarget(combatLines[currentLine].linePoints[defaultStartingPointIndex].transform);
			lastCoverPoint = defaultStartingPointIndex;
			base.GetComponent<BoxCollider>().enabled = false;
		}
	}

	public bool IsMoveItBitch()
	{
		return isMoveItBitch;
	}

	/// <summary>
	/// RaycastAll returns hits in no set order, so the loop keeps the closest hit that has an
	/// EnemyDude parent, carries the Team1 tag and is alive.
	/// </summary>
	private void ClickCheck(Vector2 NewPos)
	{
		if (!isLocked)
		{
			return;
		}
		RaycastHit raycastHit = default(RaycastHit);
		RaycastHit[] hits = Physics.RaycastAll(TPCam.ScreenPointToRay(NewPos), 1000f);
		for (int i = 0; i < hits.Length; i++)
		{
			if (!(hits[i].collider.gameObject.GetComponentInParent<EnemyDude>() != null) || !hits[i].collider.CompareTag("Team1") || hits[i].collider.gameObject.GetComponentInParent<EnemyDude>().IsDead())
			{
				continue;
			}
			if (raycastHit.collider != null)
			{
				if (raycastHit.distance > hits[i].distance)
				{
					raycastHit = hits[i];
				}
			}
			else
			{
				raycastHit = hits[i];
			}
		}
		// Only current-line enemies can be picked, and while aiming is locked they must also be
		// highlighted. A miss clears the target; a hit on an enemy that isn't allowed leaves the
		// old target.
		if (raycastHit.collider != null)
		{
			if (!isEnemyLocked)
			{
				if (raycastHit.collider.gameObject.GetComponentInParent<EnemyDude>().NumberFollow() == currentLine)
				{
					screenPointEnemy = raycastHit.collider.gameObject.GetComponentInParent<EnemyDude>().gameObject;
					targeter.target = screenPointEnemy.GetComponentInParent<EnemyDude>().targetPos.gameObject;
					screenPointEnemy.GetComponentInParent<EnemyDude>().HighLightMe();
				}
			}
			else if (raycastHit.collider.gameObject.GetComponentInParent<EnemyDude>().NumberFollow() == currentLine && raycastHit.collider.gameObject.GetComponentInParent<EnemyDude>().highlighted)
			{
				screenPointEnemy = raycastHit.collider.gameObject.GetComponentInParent<EnemyDude>().gameObject;
				targeter.target = screenPointEnemy.GetComponentInParent<EnemyDude>().targetPos.gameObject;
				screenPointEnemy.GetComponentInParent<EnemyDude>().HighLightMe();
			}
		}
		else
		{
			targeter.target = (screenPointEnemy = null);
		}
	}

	public bool GetIsReadyToShoot()
	{
		return !isReadyToShoot;
	}

	/// <summary>
	/// Returns NONE before any cover point has been set.
	/// </summary>
	public CoverType CurrentCoverType()
	{
		if (currentCoverPoint != null)
		{
			return currentCoverPoint.GetCoverType();
		}
		return CoverType.NONE;
	}

	public bool IsAimPointExist()
	{
		if (screenPointEnemy != null)
		{
			return true;
		}
		return false;
	}

	public int CurrentLinePointsCount()
	{
		return combatLines[currentLine].linePoints.Length;
	}

	public int GetCoverPosition()
	{
		return lastCoverPoint;
	}

	/// <summary>
	/// Ignored before the trigger is entered. Otherwise it clears isCoverStable so RotateAndShoot
	/// runs, stops rotation input and takes the crouch pose for the cover type; TALL_B takes no
	/// pose and raises no cover event.
	/// </summary>
	private void OnReachTargetCover()
	{
		if (!isLocked)
		{
			return;
		}
		if (this.ReachTargetCover != null)
		{
			this.ReachTargetCover();
		}
		isCoverStable = false;
		charCon.Input.DisableRotation = true;
		switch (currentCoverPoint.type)
		{
		case CoverType.TALL_R:
			charCont.CrouchR();
			if (this.OnCoverRight != null)
			{
				this.OnCoverRight();
			}
			break;
		case CoverType.TALL_L:
			if (this.OnCoverLeft != null)
			{
				this.OnCoverLeft();
			}
			charCont.CrouchL();
			break;
		case CoverType.TALL_B:
			break;
		case CoverType.LOW:
			if (this.OnCoverLow != null)
			{
				this.OnCoverLow();
			}
			charCont.Crouch();
			break;
		}
	}

	public int GetCurrentLine()
	{
		return currentLine;
	}

	/// <summary>
	/// Each of these sets a fixed combination of the gate flags. For example, EnterFirstState
	/// leaves only coverTallR clear, so moving down the line and firing from TALL_R cover are the
	/// only actions it allows.
	/// </summary>
	public void EnterSecondState()
	{
		coverTall = false;
		coverTallR = false;
		coverTallL = false;
		coverLow = false;
	}

	public void EnterThirdState()
	{
		coverTall = true;
		coverTallR = true;
		coverTallL = true;
		coverLow = false;
	}

	public void EnterFirstState()
	{
		coverTall = true;
		coverTallR = false;
		coverTallL = true;
		coverLow = true;
	}

	public void EnterSixthState()
	{
		coverTall = false;
		coverTallR = false;
		coverTallL = true;
		coverLow = true;
	}

	public void EnterForthState()
	{
		coverTall = false;
		coverTallR = true;
		coverTallL = true;
		coverLow = true;
	}

	public void EnterFifthState()
	{
		coverTall = true;
		coverTallR = true;
		coverTallL = false;
		coverLow = true;
	}

	public void StartAiming()
	{
		isEnemyLocked = true;
	}

	public void StopAiming()
	{
		isEnemyLocked = false;
	}

	/// <summary>
	/// highlightNumber indexes the current line's lineEnemies; a value out of range throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void HighLightOn(int highlightNumber)
	{
		combatLines[currentLine].lineEnemies[highlightNumber].highlighted = true;
	}

	private void CombatStart()
	{
		if (ShootButton)
		{
			ShootButton.SetActive(true);
		}
		// Starts each fight with the shoot button treated as released until the next pointer down.
		isShootingMode = false;
	}

	private void CombatEnd()
	{
		if (ShootButton)
		{
			ShootButton.SetActive(false);
		}
	}

	private void RefreshButton(bool clicked)
	{
		isShootingMode = clicked;
	}

	/// <summary>
	/// Clears first so repeated OnEnable calls don't stack entries; pointer down sets
	/// isShootingMode and pointer up clears it.
	/// </summary>
	private void SetButton()
	{
		if (triggerButton == null)
		{
			return;
		}
		DisableButton();
		EventTrigger.Entry downEntry = new EventTrigger.Entry();
		downEntry.eventID = EventTriggerType.PointerDown;
		downEntry.callback.RemoveAllListeners();
		downEntry.callback.AddListener(delegate
		{
			RefreshButton(true);
		});
		EventTrigger.Entry upEntry = new EventTrigger.Entry();
		upEntry.eventID = EventTriggerType.PointerUp;
		upEntry.callback.RemoveAllListeners();
		upEntry.callback.AddListener(delegate
		{
			RefreshButton(false);
		});
		triggerButton.triggers.Add(downEntry);
		triggerButton.triggers.Add(upEntry);
	}

	private void DisableButton()
	{
		if (triggerButton == null)
		{
			return;
		}
		// Removes every entry on the EventTrigger, not only the two added by SetButton.
		triggerButton.triggers.Clear();
	}
}
