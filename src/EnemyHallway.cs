/*
 * Runs one cover-based enemy that alternates between hiding and shooting at the player, and
 * handles its own death and revival. Awake caches components from the first child, and OnEnable
 * subscribes to that child's death event and sends the enemy into cover. Update runs a state
 * machine only while state is ACTIVE: HIDE starts a 2–4 s wait, RELOAD_GUN counts it down,
 * STICK_OUT starts the fire animation and a delay coroutine, and SHOOTING attacks until its timer
 * ends and then returns to HIDE. HandleDeath frees the cover points, hides the marker, plays the
 * death animation and deactivates the object a second later.
 */
using System;
using System.Collections;
using Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.Events;

public class EnemyHallway : MonoBehaviour
{
	public int ID;

	public bool highlighted;

	/// <summary>
	/// Holds the last value returned by the animator calls. Update's inactive branch uses it to
	/// send a non-active, non-dead enemy back to cover.
	/// </summary>
	private bool isFiringAnimation;

	private EnemyHallwayState state;

	public GameObject hitPrefab;

	private GameObject targetMarker;

	private GameObject targetMarkerParent;

	/// <summary>
	/// OnEnable replaces this with HIDE, so the cycle begins by taking cover.
	/// </summary>
	private ActionState actionState = ActionState.RELOAD_GUN;

	public WeaponsKinds WeaponsKinds = WeaponsKinds.M_2004;

	private NewTargeter targeter;

	public GameObject targetPos;

	private Transform selfTransform;

	private Transform playerTransform;

	private CapsuleCollider capsuleCollider;

	[HideInInspector]
	public Healther selfHealther;

	/// <summary>
	/// One cached wait that every SpawnBloodDelayed run reuses.
	/// </summary>
	private YieldInstruction bloodDelay = new WaitForSeconds(1f);

	private float shootingTimer;

	/// <summary>
	/// Non-null while a delay coroutine is pending, so STICK_OUT starts only one. OnDisable clears
	/// it so a new one can start after re-enabling.
	/// </summary>
	private Coroutine shootingDelayRoutine;

	private float hideTimer;

	private CoverType coverType;

	public CoverPoint coverPoint;

	public CoverPoint positionPointTemp;

	private CharacterInfo characterInfo;

	private Transform coverTransform;

	private Transform body;

	public EnemyHallwayAnimator anim;

	public static event Action<int> DeathAnalyticEvent;

	public event UnityAction OnDeath;

	/// <summary>
	/// The Healther, CapsuleCollider and CharacterInfo must sit on child 0.
	/// </summary>
	private void Awake()
	{
		selfTransform = base.transform;
		body = selfTransform.GetChild(0);
		selfHealther = body.GetComponent<Healther>();
		capsuleCollider = body.GetComponent<CapsuleCollider>();
		characterInfo = body.GetComponent<CharacterInfo>();
	}

	private void OnEnable()
	{
		anim = body.GetComponent<EnemyHallwayAnimator>();
		if (selfHealther)
		{
			selfHealther.OnDeath += HandleDeath;
		}
		if (coverPoint)
		{
			coverTransform = coverPoint.selfTransform;
			coverType = coverPoint.type;
		}
		else
		{
			// With no cover point the enemy uses TALL_B. The animator has no case for that type,
			// so only the fire flag is cleared.
			coverType = CoverType.TALL_B;
		}
		// The player transform is captured only when it exists at enable time, and SHOOTING reads
		// it every frame.
		if (Player.Info.TF)
		{
			playerTransform = Player.Info.TF;
		}
		actionState = ActionState.HIDE;
		isFiringAnimation = anim.TakeCover(coverType);
	}

	private void Start()
	{
		Tutorial.CharacterHelper.PrepareWeaponType(base.gameObject, WeaponsKinds, 0);
	}

	private void OnDisable()
	{
		if (selfHealther)
		{
			selfHealther.OnDeath -= HandleDeath;
		}
		shootingDelayRoutine = null;
	}

	private void Update()
	{
		if (state == EnemyHallwayState.ACTIVE)
		{
			switch (actionState)
			{
			case ActionState.SHOOTING:
				if (shootingTimer > 0f)
				{
					shootingTimer -= Time.deltaTime;
				}
				else
				{
					actionState = ActionState.HIDE;
				}
				characterInfo.CombatControl.Target = playerTransform;
				characterInfo.CombatControl.InputData.Attack = 1;
				// The look point is flattened to the enemy's own height so the rotation only turns
				// around the vertical axis.
				Vector3 lookPoint = playerTransform.position;
				lookPoint.y = selfTransform.position.y;
				selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, Quaternion.LookRotation(lookPoint - selfTransform.position), Time.deltaTime * 2f);
				break;
			case ActionState.RELOAD_GUN:
				if (hideTimer > 0f)
				{
					hideTimer -= Time.deltaTime;
				}
				else
				{
					actionState = ActionState.STICK_OUT;
				}
				break;
			case ActionState.HIDE:
				isFiringAnimation = anim.TakeCover(coverType);
				hideTimer = UnityEngine.Random.Range(2f, 4f);
				actionState = ActionState.RELOAD_GUN;
				break;
			case ActionState.STICK_OUT:
				if (shootingDelayRoutine == null)
				{
					// Shooting lasts 1.5–2.0 s, but it counts down only after the 1–2 s delay. For
					// example, NextDouble 0.3 gives a 1.3 s delay before SHOOTING begins.
					shootingTimer = 1.5f + UnityEngine.Random.Range(0f, 0.5f);
					isFiringAnimation = anim.StartFire();
					shootingDelayRoutine = StartCoroutine(StartShootingAfterDelay((float)(MasterScript.rand.NextDouble() + 1.0)));
				}
				break;
			}
		}
		else if (isFiringAnimation && state != EnemyHallwayState.DEAD)
		{
			isFiringAnimation = anim.TakeCover(coverType);
		}
	}

	private IEnumerator StartShootingAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		shootingDelayRoutine = null;
		// The state is promoted only if nothing moved the enemy out of STICK_OUT during the delay.
		if (actionState == ActionState.STICK_OUT)
		{
			actionState = ActionState.SHOOTING;
		}
	}

	public bool IsDead()
	{
		return state == EnemyHallwayState.DEAD;
	}

	private void HandleDeath(GameObject deadObject)
	{
		// Unsubscribing first means a repeated death event does nothing. ResetEnemy subscribes
		// again.
		selfHealther.OnDeath -= HandleDeath;
		if (DeathAnalyticEvent != null)
		{
			DeathAnalyticEvent(ID);
		}
		state = EnemyHallwayState.DEAD;
		MoveToDeadLayer();
		if (coverPoint)
		{
			coverPoint.PointIsFree();
		}
		if (positionPointTemp)
		{
			positionPointTemp.PointIsFree();
		}
		if (targetMarker)
		{
			targetMarker.SetActive(false);
		}
		if (this.OnDeath != null)
		{
			this.OnDeath();
		}
		capsuleCollider.enabled = false;
		if (targeter)
		{
			targeter.gameObject.SetActive(false);
		}
		// StartCoroutine needs an active object, so the blood effect is skipped when the enemy is
		// already inactive.
		if (base.gameObject.activeSelf)
		{
			StartCoroutine(SpawnBloodDelayed());
		}
		anim.PlayDeath();
		// Invoke finds DisableEnemy by its string name, so renaming that method breaks the delayed
		// deactivation.
		Invoke("DisableEnemy", 1f);
	}

	private void MoveToDeadLayer()
	{
		selfTransform.gameObject.layer = 13;
		// Passing true to GetComponentsInChildren includes inactive descendants, so every child
		// moves to layer 13.
		Transform[] componentsInChildren = GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			transform.gameObject.layer = 13;
		}
	}

	[DoNotRename]
	public void DisableEnemy()
	{
		if (targeter)
		{
			targeter.gameObject.SetActive(false);
		}
		base.gameObject.SetActive(false);
	}

	public void SetActive()
	{
		// A dead enemy has its health reset before ResetEnemy, which acts only when isLived is
		// true. ResetEnemy sets PREPARE, and the next line overwrites it with ACTIVE.
		if (state == EnemyHallwayState.DEAD)
		{
			selfHealther.setCurrence(-1, -1);
			ResetEnemy();
		}
		state = EnemyHallwayState.ACTIVE;
	}

	public void ResetEnemy()
	{
		if (selfHealther.isLived)
		{
			// This step requires coverPoint to be assigned.
			base.transform.position = coverPoint.selfTransform.position;
			capsuleCollider.enabled = true;
			isFiringAnimation = false;
			state = EnemyHallwayState.PREPARE;
			actionState = ActionState.HIDE;
			if (targeter)
			{
				targeter.gameObject.SetActive(true);
			}
			// Removing the handler before adding it keeps it attached only once.
			selfHealther.OnDeath -= HandleDeath;
			selfHealther.OnDeath += HandleDeath;
		}
	}

	private IEnumerator SpawnBloodDelayed()
	{
		yield return bloodDelay;
		GameObject BloodFromPool = BulletHitPoolController.I.AAAAAAAAAAAAAAAAwo();
		// The pooled effect is placed 0.01 units above the body. Stop then Play restarts the
		// particles even if they were still running.
		BloodFromPool.transform.position = selfTransform.position + selfTransform.up * 0.01f;
		BloodFromPool.SetActive(true);
		ParticleSystem bloodParticle = BloodFromPool.GetComponent<ParticleSystem>();
		bloodParticle.Stop();
		bloodParticle.Play();
	}

	public void ClearHighlight()
	{
		highlighted = false;
		// When no targeter is cached, targetMarker must already exist.
		if (!targeter)
		{
			targeter = targetMarker.GetComponent<NewTargeter>();
		}
		if (targeter)
		{
			targeter.highlighted = false;
		}
	}

	public void FireCycle()
	{
		if (state == EnemyHallwayState.ACTIVE)
		{
			int coverSide = anim.GetCoverSide();
		}
	}

	public void ReloadComplete()
	{
		EndReload();
	}

	private void CreateTargetMarker()
	{
		targetMarker = UnityEngine.Object.Instantiate(PrefabsData.Get("TargetMarkerNew"));
		targetMarker.transform.SetParent(targetMarkerParent.transform);
		targetMarker.transform.localScale = Vector3.one;
		targeter = targetMarker.GetComponent<NewTargeter>();
	}

	public void UpdateTargetMarker()
	{
		// The marker is created on first use under targetMarkerParent, and then the target and
		// highlight are copied to it.
		if (!targeter || !targetMarker)
		{
			CreateTargetMarker();
		}
		targeter.target = targetPos.gameObject;
		targeter.highlighted = highlighted;
	}

	public void SetTargetMarkerActive(bool active)
	{
		if (targeter)
		{
			targeter.gameObject.SetActive(active);
		}
	}

	private void StartReload()
	{
		if (anim)
		{
			anim.SetReload(true);
		}
	}

	private void EndReload()
	{
		if (anim)
		{
			anim.SetReload(false);
		}
	}
}
