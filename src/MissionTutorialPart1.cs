/*
 * Runs a scripted car chase as one step of a MissionTutorialMain. When Skip is false, TaskStart
 * spawns an AI-driven player car, parents the player inside it at playerInTrunk, and spawns two
 * cop cars that follow their own paths and keep up with it; PlayMission starts once the fade-in
 * ends. The chase ends through FinishChase: after 20 seconds with the car below speed 1, after 180
 * seconds of chase time, or when kills pass copsToFinish and both cops are dead. Ending fades out,
 * releases the player and reports TaskComplete; dead cops are respawned further along the route
 * until then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrilaVan;
using System;

public class MissionTutorialPart1 : MonoBehaviour, ITask<MissionTutorialMain>
{
	#region Fields

	public static MissionTutorialPart1 I;

	/// <summary>
	/// Path_Player and the two cop paths are given to the car AIs as routes; RespawnPoints is
	/// indexed with the player car's current path index when a cop is replaced.
	/// </summary>
	public WayPointsPathInfo
		Path_Player, RespawnPoints, Path_Cop1, Path_Cop2;

	public Transform playerInTrunk;
	public Transform VisualAttackCopsPoints;
	public GameObject CopCarPrefab;
	public Transform[] hitPoints;

	private FreeLookCam cam;
	private MobileJoystick joy;
	/// <summary>
	/// When true, TaskStart completes the task at once and none of the chase is set up.
	/// </summary>
	[SerializeField]
	public bool Skip = true;

	public Transform
		StartPoint_Enemy1, StartPoint_Enemy2, StartPoint_PlayerCar;

	public GameObject prefabCar;
	/// <summary>
	/// OnCopDeath stops respawning once CopsKilled exceeds this, so with 5 the first five kills
	/// respawn and the sixth does not.
	/// </summary>
	public int copsToFinish = 5;

	private int CopsKilled;

	private CarInfo PlayerCar, Cop1, Cop2;

	bool finishedChase;
	float timer;

	/// <summary>
	/// Created once and reused by every iteration of WatchPlayerCarStopped.
	/// </summary>
	private YieldInstruction yi_frame = new WaitForEndOfFrame();

	#endregion

	#region Methods

	private void Awake()
	{
		I = this;
	}

	#region ITask implementation

	private MissionTutorialMain manager;
	private bool isStart;
	private int stateTask;

	/// <summary>
	/// cam and joy are cached before InitMissionOld because it and the later callbacks use them.
	/// </summary>
	public void TaskStart(MissionTutorialMain task)
	{
		manager = task;

		cam = FreeLookCam.I;
		joy = MobileJoystick.I;

		if (Skip)
		{
			manager.TaskComplete();
		}
		else
		{
			InitMissionOld();
		}
	}

	public void TaskBreak()
	{
	}

	public int GetState()
	{
		return stateTask;
	}

	#endregion

	private void FadeOut(Action onShown, float duration = -1)
	{
		BlackScreen.Instance.Show(duration, onShown, true);
	}

	private void FadeIn(Action onHidden, float duration = -1)
	{
		BlackScreen.Instance.Hide(duration, onHidden, true);
	}

	public void AAAAAAAAAAAAAAAAAAAAdb()
	{
	}

	/// <summary>
	/// Order matters: the player car must exist before PutPlayerInTrunk parents the player to it
	/// and before SpawnCopCar hands it to each KeepUp. PlayMission runs only after the 0.5 s
	/// fade-in ends.
	/// </summary>
	private void InitMissionOld()
	{
		PlayerController.I.VehicleControl.SetControlActive(false);
		SpawnPlayerCar();

		PutPlayerInTrunk();

		cam._SetState(CameraState.FixedDirection_HANDLE);
		joy.Hide();

		SpawnCopCar(ref Cop1, StartPoint_Enemy1.position, StartPoint_Enemy1.rotation, false, 15f);
		SpawnCopCar(ref Cop2, StartPoint_Enemy2.position, StartPoint_Enemy2.rotation, false, 25f);

		// Both cops share this one-shot handler, which unsubscribes from both on the first death,
		// so its dialog shows once.
		Cop1.LifeControl.OnDeath += OnFirstCopDeath;
		Cop2.LifeControl.OnDeath += OnFirstCopDeath;

		FadeIn(PlayMission, 0.5f);
	}

	/// <summary>
	/// Handle to the stop watcher, so PlayMission can restart it and FinishChase can stop it.
	/// </summary>
	Coroutine cor;

	/// <summary>
	/// Any earlier watcher is stopped before a new one starts. isStart is set last, so Update
	/// begins steering the camera and counting the 180 s only once the AIs have targets.
	/// </summary>
	private void PlayMission()
	{
		if (cor != null)
			StopCoroutine(cor);
		cor = StartCoroutine(WatchPlayerCarStopped());

		PlayerCar.AI.SetTarget(Path_Player.DataPath);
		PlayerCar.AI.isNextPointFinal = false;
		Player.Info.GetCarControl.AAAAAAAAAAAAAAAAoi();

		Cop1.AI.SetTarget(Path_Cop1.DataPath);
		Cop2.AI.SetTarget(Path_Cop2.DataPath);

		MissionsDialogs.ShowDialog(0, 8, null, false);
		isStart = true;
	}

	private void OnFirstCopDeath(GameObject deadCar)
	{
		Cop1.LifeControl.OnDeath -= OnFirstCopDeath;
		Cop2.LifeControl.OnDeath -= OnFirstCopDeath;

		MissionsDialogs.ShowDialog(0, 9, null, false);
	}

	/// <summary>
	/// time holds the moment the car first dropped below speed 1 and is reset every frame while it
	/// moves, so only 20 unbroken seconds of standing still end the chase. E.g. stop at t=30 gives
	/// time=30; still stopped at t=50.1, 30+20&lt;50.1 triggers FinishChase.
	/// </summary>
	private IEnumerator WatchPlayerCarStopped()
	{
		var freezeTime = false;
		float time = 0;
		while (true)
		{
			if (PlayerCar.Controller.Speed < 1f)
			{
				if (!freezeTime)
				{
					time = Time.time;
					freezeTime = true;
				}
			}
			else
			{
				time = Time.time;
				freezeTime = false;
			}
			if (time + 20f < Time.time)
			{
				FinishChase();
				break;
			}
			yield return yi_frame;
		}
	}

	/// <summary>
	/// The new car is written into the ref field, replacing Cop1 or Cop2 in place. PlayerCar must
	/// already be set, because it becomes the KeepUp target; wait and distanceCutoff go straight to
	/// KeepUp.
	/// </summary>
	private void SpawnCopCar(ref CarInfo copCar, Vector3 position, Quaternion rotation, bool wait, float distanceCutoff)
	{
		var pi = CopCarPrefab;

		copCar = UnityEngine.Object.Instantiate(pi, position, rotation).GetComponent<CarInfo>();
		copCar.LifeControl.OnDeath += OnCopDeath;
		copCar.Navigation.enabled = false;
		copCar.AI.Mode = TSTrafficAI.AIMode.FollowPath;
		copCar.Controller.engineTorque = 5500f;
		var kup = copCar.GO.AddComponent<KeepUp>();
		kup.Wait = wait;
		kup.CarPlayer = PlayerCar;
		kup.distanceCutoff = distanceCutoff;
	}

	/// <summary>
	/// The car is published in manager.Global.PlayerCar, where MissionTutorialPart2 picks it up.
	/// VisualAttackCopsPoints is reparented and zeroed so it moves with the car.
	/// </summary>
	private void SpawnPlayerCar()
	{
		var pi = prefabCar;

		var comp = UnityEngine.Object.Instantiate(pi, StartPoint_PlayerCar.position, StartPoint_PlayerCar.rotation).GetComponent<CarInfo>();
		PlayerCar = comp;

		manager.Global.PlayerCar = comp;

		VisualAttackCopsPoints.SetParent(PlayerCar.TF);
		VisualAttackCopsPoints.localPosition = TransEx.V3Zero;
		VisualAttackCopsPoints.localRotation = TransEx.RotZero;

		PlayerCar.Navigation.enabled = false;
		comp.LifeControl.Immortal = true;
		comp.AI.Mode = TSTrafficAI.AIMode.FollowPath;
		comp.AI.isSpeedLimited = false;
		comp.Details.BlockHowTarget = true;
		comp.Details.BlockEnterToGarage = true;
		comp.Controller.engineTorque = 4500f;
	}

	/// <summary>
	/// Physics and the collider are switched off before parenting, so the player rides rigidly with
	/// the car; ReleasePlayer reverses each of these settings.
	/// </summary>
	private void PutPlayerInTrunk()
	{
		Player.Info.TF.position = playerInTrunk.position;

		Player.Info.RB.isKinematic = true;
		Player.Info.RB.useGravity = false;
		Player.Info.CLD.enabled = false;
		Player.Info.TF.SetParent(PlayerCar.TF);
		Player.Info.LifeControl.Immortal = true;

		ChooseWeaponController.Instance.IconChangeWeaponOnScreenWithGame(false);
		PlayerController.I.VehicleControl.SetControlActive(false);
	}

	private void ReleasePlayer()
	{
		Player.Info.RB.isKinematic = false;
		Player.Info.RB.useGravity = true;
		Player.Info.CLD.enabled = true;
		Player.Info.TF.SetParent(null);
		Player.Info.MoveControl.IsCrouch = false;
		Player.Info.LifeControl.Immortal = false;

		ChooseWeaponController.Instance.IconChangeWeaponOnScreenWithGame(true);
		PlayerController.I.VehicleControl.SetControlActive(true);
		joy.Show();
	}

	/// <summary>
	/// While the chase runs, the camera looks backwards from the car and timer sums TimeManager
	/// deltas; at 180 FinishChase is called.
	/// </summary>
	private void Update()
	{
		if (!isStart)
			return;
		if (!finishedChase)
		{
			cam.LookAtDirection = (-PlayerCar.TF.forward);
			timer += TimeManager.TimeDeltaTime;
			if (timer >= 180f)
			{
				FinishChase();
			}
		}
	}

	#region Fire logic

	#region Выстрел в игрока

	/// <summary>
	/// A shot hits the player car only within 60 units (compared as squared distance, 3600) and
	/// when the roll is 155 to 255, i.e. 101 of 256 outcomes, about 39%. The early return on an
	/// empty hitPoints keeps the random index below in range.
	/// </summary>
	public void AAAAAAAAAAAAAAAAAAAAAda(Vector3 shotPosition)
	{
		if (hitPoints.Length == 0) return;

		var pos = shotPosition;
		var tf = PlayerCar.TF;

		var md = (pos - tf.position).sqrMagnitude;

		if (md < 60 * 60 && UnityEngine.Random.Range(0, 256) >= 155)
		{
			BulletHitPoolController.I.AAAAAAAAAAAAAAAAAAAAn(hitPoints[UnityEngine.Random.Range(0, hitPoints.Length)], PlayerCar.GO);
		}
	}
	#endregion

	#endregion

	#region Events

	/// <summary>
	/// Each death is counted. Past copsToFinish, deaths only end the chase, and only when both
	/// current cops have Life &lt;= 0. Otherwise the dead cop is unsubscribed and respawned at a
	/// RespawnPoints position chosen from the player car's path index, starting two points further
	/// on its own path, wrapping to 0. E.g. Cop1, player index 3, 10 points: spawn at respawn point
	/// 4, path index 6.
	/// </summary>
	private void OnCopDeath(GameObject deadCar)
	{
		CopsKilled++;

		if (CopsKilled > copsToFinish && Cop1.LifeControl.Life <= 0 &&
			Cop2.LifeControl.Life <= 0)
		{
			FinishChase();
			return;
		}
		else if (CopsKilled > copsToFinish)
		{
			return;
		}

		var indx = PlayerCar.AI.GetWhatPath();
		if (deadCar == Cop1.GO)
		{
			Cop1.LifeControl.OnDeath -= OnCopDeath;
			indx = indx + 1;
			if (indx >= Path_Cop1.DataPath.Count)
			{
				indx = 0;
			}
			SpawnCopCar(ref Cop1, RespawnPoints.DataPath.Path[indx].Position, PlayerCar.TF.rotation, false, 15f);

			Cop1.AI.SetWhatPath(indx + 2 < Path_Cop1.DataPath.Count ? indx + 2 : 0);
			Cop1.AI.SetTarget(Path_Cop1.DataPath);
		}
		else if (deadCar == Cop2.GO)
		{
			Cop2.LifeControl.OnDeath -= OnCopDeath;
			if (indx + 1 >= Path_Cop2.DataPath.Count)
			{
				indx = 0;
			}
			SpawnCopCar(ref Cop2, RespawnPoints.DataPath.Path[indx].Position, Quaternion.identity, false, 30f);
			
			Cop2.AI.SetWhatPath(indx + 2 < Path_Cop2.DataPath.Count ? indx + 2 : 0);
			Cop2.AI.SetTarget(Path_Cop2.DataPath);
		}
	}
	#endregion

	#region Complition mission

	/// <summary>
	/// Stopping the watcher first keeps it from firing again; OnChaseFinished runs after a 1.5 s
	/// fade-out.
	/// </summary>
	private void FinishChase()
	{
		if (cor != null)
			StopCoroutine(cor);
		FadeOut(OnChaseFinished, 1.5f);
	}

	/// <summary>
	/// finishedChase is set first so Update stops turning the camera; the camera and player are
	/// restored before the manager is told the task is complete.
	/// </summary>
	private void OnChaseFinished()
	{
		finishedChase = true;
		
		PlayerCar.AI.Mode = TSTrafficAI.AIMode.None;
		PlayerCar.Details.KickAllPassengers(false, false);
		PlayerCar.Details.BlockHowTarget = false;

		cam._SetState(CameraState.HANDLE);
		ReleasePlayer();

		Player.Info.GetCarControl.AAAAAAAAAAAAAAAAAAAAAoh();
		manager.TaskComplete();
	}

	#endregion

	private void TaskComplete()
	{
		print("TaskComplete");

		manager.TaskComplete();
	}

	/// <summary>
	/// Destroys the cops and this object but leaves the player car, which stays reachable through
	/// manager.Global.PlayerCar.
	/// </summary>
	public void TaskRelease()
	{
		if (Cop1 != null)
		{
			UnityEngine.Object.Destroy(Cop1.GO);
		}
		if (Cop2 != null)
		{
			UnityEngine.Object.Destroy(Cop2.GO);
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	private void DestroyAll()
	{
		if (Cop1 != null)
		{
			UnityEngine.Object.Destroy(Cop1.GO);
		}
		if (Cop2 != null)
		{
			UnityEngine.Object.Destroy(Cop2.GO);
		}
		if (PlayerCar != null)
		{
			UnityEngine.Object.Destroy(PlayerCar.GO);
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	#endregion
}
