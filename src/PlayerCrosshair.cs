/*
 * Keeps a lock-on target for the player's ranged weapon, found either by a short tap on the screen
 * or by a search of registered renderers. Awake and Start cache the screen limits, the camera and
 * the joystick, and Update reads taps, turns the player toward the locked target and drops the
 * lock when it dies, leaves view or range, or is blocked. TargetSetup is the only place a target
 * is stored and the camera switched to AUTO. Ins_REMOVE_TARGET clears the lock and is called from
 * many places, including the vehicle button event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerCrosshair : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the last instance awakened, so other code reaches this component without a
	/// reference.
	/// </summary>
	public static PlayerCrosshair Instance;

	/// <summary>
	/// Fraction of the screen that accepts lock taps. With 0.7 on a 1920x1080 screen, only touches
	/// with x up to 1344 and y up to 756 count.
	/// </summary>
	public float K_SCREEN = 0.7f;

	[HideInInspector]
	public TargetCrosshair Crosshair;
	[Header("Camera:")]
	[HideInInspector]
	public FreeLookCam Cam;
	private Camera MotionCamera;

	[Header("Meshes:")]
	List<Renderer> meshList = new List<Renderer> ();


	[Header("Player:")]
	private Transform playerTrans;
	private MobileJoystick Joystick;

	private Transform targetTransform;
	public Transform TARGET
	{
		get{ return targetTransform; }
	}

	public bool HAS_TARGET
	{
		get{ return targetTransform != null; }
	}
	private bool fakeTarget;
	public bool FakeTarget
	{
		get{ return fakeTarget; }
	}
	public Transform FakeAimPoint;
	public Transform AIMPOINT
	{
		get{ 
			// Moved on every read to 1.6 up and 10 forward of the player, so with no target the
			// returned point is always in front.
			FakeAimPoint.position = transform.position + Vector3.up*1.6f + transform.forward*10f;
			// With a target, the point is looked up by the name "AimPoint" on the target
			// transform.
			return targetTransform == null ? FakeAimPoint : TransformExtensions.FindNextGeneration(targetTransform, "AimPoint");
		}
	}

	private float m_TurnSmoothing = 10;
	private Quaternion targetRotation;
	private Quaternion playerTargetRotation;

	/// <summary>
	/// Awake replaces this with its inverse, so after Awake it holds 1 divided by the screen DPI,
	/// or 1/96 when Unity reports no DPI.
	/// </summary>
	private float DPI = 96;

	Vector2 startPos;

	private Healther targetHealther;
	private Healther playerHealther;
	private CarLife carHealther;
	private Renderer meshChanged;
	private Animator playerAnimator;

	private float weaponRange = 100; // дальнобойность оружия

	private float ScreenWidthMax, ScreenHeightMax;
	private float ScreenWidthMin, ScreenHeightMin;

	private bool isSetTarget = false;
	CharacterInfo chara;
	CharacterInventory inv;
	void Awake ()
	{
		Instance = this;
		playerHealther = Player.Info.LifeControl;
		inv = Player.Info.Inventory;
		// Multiplied by the squared tap movement in Update, so the tap test scales with screen
		// density.
		DPI = Screen.dpi > 0 ? 1f / Screen.dpi : 1f / DPI;
		Crosshair = GetComponent<TargetCrosshair> ();
		playerTrans = transform;

		playerAnimator = GetComponent<Animator> ();

		ScreenWidthMax = Screen.width * K_SCREEN;
		ScreenHeightMax = Screen.height * K_SCREEN;
		ScreenWidthMin = Screen.width * (1 - K_SCREEN);
		ScreenHeightMin = Screen.height * (1 - K_SCREEN);

		chara = GetComponent<CharacterInfo>();
	}

	void Start ()
	{
		Cam = FreeLookCam.I;
		Joystick = MobileJoystick.I;
		// Needs FreeLookCam.I and MobileJoystick.I to exist before this Start runs.
		MotionCamera = Cam.cam;

		// Pressing the vehicle button drops any lock.
		UserInterfaceCallback.ClickButtonVeh += Ins_REMOVE_TARGET;		
	}

	private void OnDisable()
	{
		Ins_REMOVE_TARGET ();
	}

	[SerializeField]
	public bool CheckRaycast = true;
	void OnDrawGizmosSelected()
	{
		if(FakeAimPoint)
		{
			Gizmos.DrawSphere (FakeAimPoint.position, 0.2f);
		}
	}

	void Update ()
	{
		// While driving, nothing here runs, not even the no-weapon check at the end.
		if(Player.Info.GetCarControl.CharInVehicle)
		{
			return;
		}

		if(targetTransform == null)
		{
			Ins_REMOVE_TARGET ();
		}
		if(targetHealther != null && targetHealther.isLived == false)
		{
			Ins_REMOVE_TARGET ();
		}
		if(carHealther != null && carHealther.Life <= 0)
		{
			Ins_REMOVE_TARGET ();
		}
		if(playerHealther.isLived == false || Player.Info.MoveControl.IsFallState)
		{
			Ins_REMOVE_TARGET ();
		}

		if(GameController.Paused == false && playerHealther.isLived)
		{
			int touchCount = Input.touchCount;
			if (touchCount > 0)
			{
				for (int i=0; i<touchCount; i++)
				{
					Touch touch = Input.GetTouch (i);
					// Only the region set by K_SCREEN starting at the bottom-left corner accepts
					// taps.
					if (touch.position.x <= ScreenWidthMax && touch.position.y <= ScreenHeightMax)
					{
						if (touch.phase == TouchPhase.Began)
						{
							startPos.x = touch.position.x;
							startPos.y = touch.position.y;
						}
						else if(touch.phase == TouchPhase.Ended)
						{
							float tp_x = touch.position.x - startPos.x;
							float tp_y = touch.position.y - startPos.y;
							// Squared pixel movement times inches per pixel. At 320 DPI a 30 px
							// move gives 900/320 ≈ 2.8, below 25, so it counts as a tap. The limit
							// is reached near 89 px.
							float tp_vec = (tp_x * tp_x + tp_y * tp_y) * DPI;
							if(tp_vec < 5 * 5)
							{
								// Clearing the start stops a later Ended touch with no Began from
								// measuring against this tap.
								startPos = Vector2.zero;
								TOUCH_CONTROL (touch.position);
							}
						}
					}
				}
			}

			if(targetTransform != null)
			{
				Vector3 dir = targetTransform.position - playerTrans.position;

				Vector2 motionPoint = Joystick.MotionPoint;
				// The player is only turned toward the target while the joystick's horizontal
				// input stays within ±0.8.
				if(motionPoint.x < 0.8f && motionPoint.x > -0.8f)
				{
					targetRotation = Quaternion.LookRotation (dir, Vector3.up);
					Vector3 angle = playerTrans.rotation.eulerAngles;
					angle.y = targetRotation.eulerAngles.y;
					playerTargetRotation = Quaternion.Euler (angle);

					float x = angle.y - playerTargetRotation.eulerAngles.y;
					if(x > 2.5f || x < -2.5f)
					{
						playerTrans.rotation = Quaternion.Lerp(playerTrans.rotation, playerTargetRotation, m_TurnSmoothing * TimeManager.TimeDeltaTime);
					}
					else
					{
						playerTrans.rotation = playerTargetRotation;
					}
				}


				// The lock is dropped when the chosen mesh is gone or off-screen, more than 60
				// degrees from the camera's view, or at or beyond weaponRange. The distance test
				// compares squared lengths.
				if((meshChanged == null ||
					    meshChanged.isVisible == false ||
					    Math.Abs(Vector3.Angle(dir, Cam.thisTrans.forward)) > 60 ||
					    dir.x * dir.x + dir.y * dir.y + dir.z * dir.z >= weaponRange * weaponRange))
				{
					Ins_REMOVE_TARGET ();
				}

				if(targetHealther != null && targetHealther.HP <= 0)
				{
					Ins_REMOVE_TARGET ();
					// Returns early so the raycast below is skipped once the lock is gone.
					return;
				}
				if (CheckRaycast) 
				{
					var ttt = chara.CombatControl.AimTarget;
					if(ttt)
					{
						RaycastHit hit;
						var v = chara.CombatControl.AimTarget.position - FreeLookCam.I.camTrans.position;
						// The ray stops one unit short of the aim target, so the target's own
						// surface near the end point is not hit. Any other hit in the mask counts
						// as a block and drops the lock.
						if (Physics.Raycast(FreeLookCam.I.camTrans.position, v, out hit, v.magnitude -1, -402653184, QueryTriggerInteraction.Ignore))
							Ins_REMOVE_TARGET();
					}
				}
			}
		}

		WeaponsSubTypes weaponSubType = (WeaponsSubTypes)inv.Weapons.CurrentSubTypeWeapon;
		// A value of -1 is treated as no weapon. With no weapon or fists the lock is dropped each
		// frame, even while paused.
		if (weaponSubType == (WeaponsSubTypes)(-1) || weaponSubType == WeaponsSubTypes.FISTS)
		{
			Ins_REMOVE_TARGET ();
		}
	}

	public void UpdateTargetHealth()
	{
		if(targetHealther == null || (targetHealther != null && targetHealther.HP <= 0))
			Ins_REMOVE_TARGET ();
	}

	/// <summary>
	/// callback для оружия , для добавления в список видимых мешей
	/// </summary>
	/// <param name="mesh">Mesh.</param>
	public void Ins_ADD_MESH(Renderer mesh)
	{
		// Duplicates and nulls are ignored.
		if(mesh != null)
		{
			if(!meshList.Contains (mesh))
				meshList.Add (mesh);
		}
	}

	public void Ins_REMOVE_MESH(Renderer mesh)
	{
		if(mesh != null)
		{
			if(meshList.Contains (mesh))
				meshList.Remove (mesh);
		}
	}

	/// <summary>
	/// Picks the nearest registered renderer that is visible, whose parent holds a living Healther,
	/// and that lies within 60 units and 60 degrees of the camera view. The linecast from in front
	/// of the player must hit an "AI"-tagged collider first. Returns true when a lock was set.
	/// </summary>
	public bool FindTarget_TP()
	{
		bool _find = false;
		Transform target = null;
		WeaponsSubTypes weaponSubType = (WeaponsSubTypes)inv.Weapons.CurrentSubTypeWeapon;
		if (weaponSubType != (WeaponsSubTypes)(-1) && weaponSubType != WeaponsSubTypes.FISTS)
		{
			var gWeapon = inv.Weapons.CurrentWeapon;
			// Squared distance limit, 60 units. It shrinks to each accepted candidate's distance,
			// so only closer ones replace it.
			float minLength = 60 * 60;
			Renderer renderer = null;
			meshChanged = null;
			Vector3 dir;
			RaycastHit _hit;
			Healther healther;
			// Walking backwards keeps indices valid when RemoveAt drops destroyed renderers.
			for (int i = meshList.Count-1; i >= 0; i--)
			{
				renderer = meshList[i];
				if (renderer == null)
				{
					meshList.RemoveAt(i);
					
				}
				else if(renderer.isVisible)
				{
					healther = renderer.GetComponentInParent<Healther> ();
					if(healther != null && healther.HP > 0)
					{
						Transform trans = renderer.transform.parent;
						
						dir = trans.position - playerTrans.position;
						float dirSqrMagnitude = dir.sqrMagnitude;
						Vector3 camForward = Cam.thisTrans.forward;
						float angle = Vector3.Angle (dir, camForward);
						
						
						if (dirSqrMagnitude <= minLength  &&
						    angle < 60 &&
						    angle > -60
						    )
						{
							if(
							Physics.Linecast (playerTrans.position + camForward + Vector3.up, trans.position + Vector3.up, out _hit)
								   && _hit.collider.CompareTag ("AI")
								   )
							{
								minLength = dirSqrMagnitude;
								meshChanged = renderer;
								target = trans;
							}
						}
						
					}
				}
			}



			if (meshChanged != null && meshChanged.isVisible)
			{
				_find = true;
				// Passing true keeps meshChanged as the renderer chosen above, so TargetSetup does
				// not replace it with a child renderer.
				TargetSetup(target, true);
			}
			else
			{
				Ins_REMOVE_TARGET();
			}
		}
		return _find;
	}

	/// <summary>
	/// targetTransform - position, child - point on target, 
	/// </summary>
	/// <param name="targetTransform">Target transform.</param>
	/// <param name="fakeAimPoint">Fake aim point.</param>
	private void TargetSetup(Transform targetTransform, bool fakeAimPoint = false)
	{
		if(targetTransform != null)
		{
			bool isVeh = targetTransform.GetComponent<VehicleInfo>() ? true : false;
			this.targetTransform = targetTransform;
			if(isVeh)
				carHealther = this.targetTransform.GetComponent<CarLife> ();
			targetHealther = this.targetTransform.GetComponent<Healther> ();

			// The && operators bind tighter than ||, so the target is accepted when it is a living
			// vehicle, or has a Healther with HP above zero and is not invulnerable.
			if(isVeh && carHealther != null && carHealther.Life > 0 || targetHealther != null && targetHealther.HP > 0 && targetHealther.isInvulnerable == false)
			{
				if(!fakeAimPoint)
					meshChanged = isVeh ? (Renderer)targetTransform.GetComponentInChildren<MeshRenderer>() : targetTransform.GetComponentInChildren<SkinnedMeshRenderer>();

				// The camera's current state is saved before it switches to AUTO.
				Cam.PrevState = Cam.CurrentState;
				Cam.CurrentState = CameraState.AUTO;

				Crosshair.GetTarget (targetTransform);

				targetRotation = Quaternion.LookRotation (targetTransform.position - playerTrans.position, Vector3.up);

				playerTargetRotation = Quaternion.Euler (playerTrans.rotation.eulerAngles.x, targetRotation.eulerAngles.y , playerTrans.rotation.eulerAngles.z);

				isSetTarget = true;
			}
			else
			{
				Ins_REMOVE_TARGET ();
			}
		}
	}

	private void REMOVE_btn()
	{
		meshChanged = null;
		targetHealther = null;
		targetTransform = null;
		carHealther = null;
		Crosshair.LockLost ();

		if(targetTransform == null)
		{
			return;
		}
		GetComponent<CharacterCombat> ().Target = null;
	}

	public void Ins_REMOVE_TARGET()
	{
		REMOVE_btn ();
		if(isSetTarget)
		{
			// Both camera states are reset only when a lock was actually set, so clearing with no
			// target leaves the camera alone.
			Cam.PrevState = Cam.CurrentState = CameraState.AUTO;
		}
		isSetTarget = false;
		return;
	}

	#region fly test touch control
	private void TOUCH_CONTROL(Vector3 touch)
	{
		WeaponsSubTypes weaponSubType = (WeaponsSubTypes)inv.Weapons.CurrentSubTypeWeapon;
		if (weaponSubType != (WeaponsSubTypes)(-1) && weaponSubType != WeaponsSubTypes.FISTS)
		{
			Ray ray = MotionCamera.ScreenPointToRay (touch);
			weaponRange = 100;
			// Sphere of radius 0.2 cast along the tap ray, reaching 90 units of the 100 weapon
			// range.
			RaycastHit[] hits = Physics.SphereCastAll (ray, 1f / 5f, weaponRange * 0.9f, -5, QueryTriggerInteraction.UseGlobal);
			{
				Collider collider;
				for (int i = 0, l = hits.Length; i < l; i++) 
				{
					collider = hits [i].collider;

					GroundVehicle gv = collider.GetComponent<GroundVehicle>();
					// Traffic cars, AI, ground vehicles and characters can be targeted. Vehicles
					// with BlockHowTarget are excluded below, and so is the player's own object.
					bool traffic = collider.CompareTag ("TrafficCar") || collider.CompareTag ("AI") || (gv != null) || collider.GetComponent<CharacterInfo>();
					if(traffic && gv != null)
					{
						if(gv.Details.BlockHowTarget)
							traffic = false;
					}
					bool notPlayer = Player.Info.GO != collider.gameObject;
					if (collider != null && traffic && notPlayer)
					{
						// The first qualifying hit in array order is used. A tap with no valid hit
						// falls through and clears the lock.
						TargetSetup (collider.transform);
						return;
					}
				}
			}
		}
		Ins_REMOVE_TARGET ();
	}
	#endregion
}
