/*
 * Runs the tutorial step where a companion walks to a spot and the player must then get into the
 * car and drive it into Checkpoint. TaskStart takes the car from manager.Global.PlayerCar,
 * spawning one only if none is set, and PrepareScene resets car and player. After a fade-in the
 * companion Z walks to PosZ; on arrival control and traffic return and an arrow points at the car.
 * Getting in or out of the car swaps the arrow between car and checkpoint, entering the checkpoint
 * completes the task, and losing the car fails it. Static events announce each stage to other
 * code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrilaVan;
using System;
using UnityEngine.UI;

public class MissionTutorialPart2 : MonoBehaviour, ITask<MissionTutorialMain>
{
	/// <summary>
	/// Every raise is null-checked, so these events may have no subscribers.
	/// </summary>
	public static event Action PlaySeatInVehicle;
	public static event Action PlayerEnterTriggerContainer;
	public static event Action PlaySplashGetInCarHospital;
	public static event Action SetPlayerHospital;
	public TriggerZone Checkpoint;
	#region Fields
	[SerializeField]
	private AnalyticZonesForPart2 m_AnalyticZones;

	public CharacterInfo Z;

	public Transform PosZ, CarStartPos, PlayerStartPos;
	public GameObject Crane,Container;
	public Transform[] ContainerDoors;

	public CarFliper Fliper;

	[SerializeField]
	private int craneID;

	/// <summary>
	/// Static, so once PlaySeatInVehicle has been raised it stays set for all later instances of
	/// this class.
	/// </summary>
	private static bool eventFlag = false;

	[SerializeField]
	private TriggerZone m_ForAnalytics;

	public static event Action<string> PlayerEnterZone;
	/// <summary>
	/// Static so the nested AnalyticZonesForPart2, which holds no reference to this instance, can
	/// raise the event.
	/// </summary>
	private static void RaisePlayerEnterZone(string zoneName)
	{
		if (PlayerEnterZone != null)
			PlayerEnterZone(zoneName);
	}

	#endregion
	public static event Action PlayerDrivePort;

	public event Action EndPartMission;

	/// <summary>
	/// The joystick stays hidden until OnCompanionReachedTarget shows it again.
	/// </summary>
	private void Awake()
	{
	MobileJoystick.I.Hide();
	}


	/// <summary>
	/// Removes every handler PointToPlayerCar added, and detaches Crane and Container keeping their
	/// world positions, before raising PlayerEnterTriggerContainer and completing.
	/// </summary>
	private void OnCheckpointEnter()
	{
		Checkpoint.Enter -= OnCheckpointEnter;
		CheckPointArrow.Instance.RemoveTarget(Checkpoint.TF);
		PlayerController.I.VehicleControl.InVeh -= OnPlayerEnterVehicle;
		PlayerController.I.VehicleControl.OutVeh -= OnPlayerExitVehicle;
		ShowTooltip(false);
		Crane.transform.SetParent(null, true);
Container.transform.SetParent(null, true);
		if (PlayerEnterTriggerContainer != null)
			PlayerEnterTriggerContainer();

		manager.TaskComplete();
	}

		MissionTutorialMain manager;

		Transform target;

	public GameObject prefabCar;
	VehicleInfo vehInf;

		/// <summary>
		/// Called once Z has arrived; the handlers added here are removed in OnCheckpointEnter and
		/// TaskRelease.
		/// </summary>
		private void PointToPlayerCar()
		{
			CheckPointArrow.Instance.AddTarget(target, default(Vector3));

			ShowTooltip(true, ConstStrings.GetInCar);
			PlayerController.I.VehicleControl.InVeh += OnPlayerEnterVehicle;
			PlayerController.I.VehicleControl.OutVeh += OnPlayerExitVehicle;
			Checkpoint.Enter += OnCheckpointEnter;
		}

	/// <summary>
	/// With the default show=false the tooltip is hidden and text is ignored.
	/// </summary>
	private void ShowTooltip(bool show = false, string text = null)
	{
		if (show)
		{
			MissionTooltip.Instance.AAAAAAAAAAAAAAAAAbd(text);
		}
		else
		{
			MissionTooltip.Instance.AAAAAAAAAAAAAAAAAdf();
		}
	}
	
	/// <summary>
	/// Only the task car, matched by transform against target, counts. The checkpoint is activated
	/// and becomes the arrow's target; StaticData.RUL picks between two language variants of the
	/// tooltip.
	/// </summary>
	private void OnPlayerEnterVehicle(VehicleInfo vehicle)
	{
		if (vehicle.TF == target)
		{
			if (!eventFlag)
			{
				eventFlag = true;
				if (PlaySeatInVehicle != null)
					PlaySeatInVehicle();
			}
			Checkpoint.Active(true);
			CheckPointArrow.Instance.RemoveTarget(target);
			CheckPointArrow.Instance.AddTarget(Checkpoint.TF, default(Vector3));
			ShowTooltip(true, StaticData.RUL ? "Едь в порт" : "Go to port");
		}
	}

	/// <summary>
	/// No vehicle check: leaving any vehicle deactivates the checkpoint and points the arrow back
	/// at the car.
	/// </summary>
	private void OnPlayerExitVehicle(VehicleInfo vehicle)
	{
		Checkpoint.Active(false);
		CheckPointArrow.Instance.RemoveTarget(Checkpoint.TF);
		CheckPointArrow.Instance.AddTarget(target, default(Vector3));
		ShowTooltip(true, ConstStrings.GetInCar);
	}

	private void FadeOut(Action onShown, float duration = -1)
	{
		BlackScreen.Instance.Show(duration, onShown, true);
	}

	private void FadeIn(Action onHidden, float duration = -1)
	{
		BlackScreen.Instance.Hide(duration, onHidden, true);
	}

	/// <summary>
	/// Doors are parented under Container so they move with it. vehInf and target are set after the
	/// possible spawn, so both refer to whichever car ends up in Global. StartCompanionWalk runs
	/// after the 1.5 s fade-in. flickImage, which FlickRoutine needs, is taken here.
	/// </summary>
	public void TaskStart(MissionTutorialMain task)
	{
		manager = task;
		CheckPointArrow.Instance.Clear();

		manager.Global.Crane = Crane;
		manager.Global.Container = Container;
		manager.Global.ContainerDoors = ContainerDoors;

		foreach (var door in ContainerDoors)
		{
			door.SetParent(Container.transform, true);
		}

		// Null when the previous step was skipped. Only in that case is a car spawned here.
		if (manager.Global.PlayerCar == null)
		{
			var pi = prefabCar;
			// Spawned without a position; PrepareScene moves it to CarStartPos.
			var comp = UnityEngine.Object.Instantiate(pi).GetComponent<CarInfo>();
			vehInf = comp;

			var details = comp.GetComponent<CarDetails>();
			details.IsSpecialColor = true;
			details.p_SpecialColor = 1;

			manager.Global.PlayerCar = comp;
		}
		vehInf = manager.Global.PlayerCar;
		target = manager.Global.PlayerCar.TF;

		PrepareScene();
		FadeIn(StartCompanionWalk, 1.5f);

		flickImage = UIGamePanel.I.CEB.GetComponent<Image>();

		manager.Global.CraneID = craneID;
		CranesEnvironment.I.Activation(craneID, false);

		if (SetPlayerHospital != null)
			SetPlayerHospital();
	}

	/// <summary>
	/// Zone analytics run only after Z has arrived. stateFlick tracks whether the player is in the
	/// task car; the first switch into it starts the flicker on the CEB image and, once per run
	/// because m_IsWasTutorShown is static, hides the black screen and shows the car-seat splash.
	/// When the else-branch check holds, the flicker stops and can start again later.
	/// </summary>
	private void Update()
	{
		if (m_ZWasEnd)
		{
			m_AnalyticZones.Update();
		}

		if (!stateFlick)
		{
			if (Player.Info.GetCarControl.AAAAAAAAAAAAAAApo() == vehInf)
			{
				stateFlick = true;

				if (!m_IsWasTutorShown)
				{
					m_IsWasTutorShown = true;
					BlackScreen.Instance.Hide(-1, null, false);
					SplashTutorial.I.ShowTutorial(SplashTutorialType.CarSeat);
					if (PlaySplashGetInCarHospital != null)
						PlaySplashGetInCarHospital();
				}
				SetFlick(stateFlick);
			}
		}
		else
		{
			if (Player.Info.GetCarControl.AAAAAAAAAAAAAAApo() == null || Player.Info.GetCarControl.AAAAAAAAAAAAAApo() != null)
			{
				stateFlick = false;
				SetFlick(stateFlick);
			}
		}
	}

	bool stateFlick;
	Coroutine crtn;
	Image flickImage;
	bool m_ZWasEnd;

	/// <summary>
	/// Stopping resets the image to opaque white; Update calls this only when stateFlick changes.
	/// </summary>
	private void SetFlick(bool enable)
	{
		if (enable)
		{
			crtn = StartCoroutine(FlickRoutine());
		}
		else if (crtn != null)
		{
			StopCoroutine(crtn);
			crtn = null;
			flickImage.color = new Color(1, 1, 1, 1);
		}
	}

	private void StopFlick()
	{
		SetFlick(false);
	}

	/// <summary>
	/// timer moves by 2 × TimeManager.TimeDeltaTime each frame, bouncing between 0 and 1, and alpha
	/// maps it to 0.5..1; e.g. after deltas summing to 0.25, timer is 0.5 and alpha 0.75. The RGB
	/// stays as it was when the routine began.
	/// </summary>
	private IEnumerator FlickRoutine()
	{
		if (flickImage == null)
			yield break;
		var clr = flickImage.color;
		float speed = 2f;
		var timer = 0f;
		var sign = 1f;
		while(true)
		{
			timer += TimeManager.TimeDeltaTime * sign * speed;
			if (timer > 1f)
			{
				timer = 1f;
				sign = -1f;
			}
			if (timer < 0f)
			{
				timer = 0f;
				sign = 1f;
			}
			clr.a = timer * 0.5f + 0.5f;
			flickImage.color = clr;
			yield return null;
		}
	}

	static bool m_IsWasTutorShown = false;

	/// <summary>
	/// Unsubscribes itself, so PlayerDrivePort fires once for each subscription made in
	/// PrepareScene.
	/// </summary>
	private void OnDrivePort()
	{
		m_ForAnalytics.Enter -= OnDrivePort;
		if (PlayerDrivePort != null)
			PlayerDrivePort();
	}

	/// <summary>
	/// The car is revived or reactivated at CarStartPos with control and engine off and Immortal
	/// cleared. OnDeath is removed before it is added, so repeated calls leave one subscription. A
	/// dead player leaves ragdoll before being placed at PlayerStartPos; a living one is first
	/// forced out of any vehicle.
	/// </summary>
	private void PrepareScene()
	{
		ControllerMiscPolice.I.Stars = 0;
		m_ForAnalytics.Enter += OnDrivePort;
		var carInfo = manager.Global.PlayerCar;
		if (carInfo.GO.activeSelf)
			manager.Global.PlayerCar.LifeControl.SetDefault();
		else
			carInfo.GO.SetActive(true);
		carInfo.Controller.CanControl = false;
		carInfo.LifeControl.Immortal = false;
		carInfo.TF.position = CarStartPos.position;
		carInfo.TF.rotation = CarStartPos.rotation;
		carInfo.Controller.StopEngine();

		carInfo.LifeControl.OnDeath -= OnPlayerCarDeath;
		carInfo.LifeControl.OnDeath += OnPlayerCarDeath;
		
		Fliper.Target = carInfo.RB;

		FreeLookCam.I._SetState(CameraState.FixedDirection);
		FreeLookCam.I.SetLookAt(Z.TF);

		if (!Player.Info.LifeControl.isLived)
		{
			WalkLifeController.I._UnSetRagdoll();
			Player.Info.Character.Disable(PlayerStartPos.position, PlayerStartPos.rotation, true);
		}
		else
		{
			if (Player.Info.GetCarControl.CharInVehicle)
			{
				PlayerController.I.VehicleControl.ForceExitVehicle();
			}
			Player.Info.Character.Disable(PlayerStartPos.position, PlayerStartPos.rotation, false);
		}
	}

	/// <summary>
	/// Losing the car fails the task via TaskBreak.
	/// </summary>
	private void OnPlayerCarDeath(GameObject deadCar)
	{
		TaskBreak();
	}

	/// <summary>
	/// Traffic spawning is paused while Z walks and turned back on in OnCompanionReachedTarget.
	/// </summary>
	private void StartCompanionWalk()
	{
		MissionsDialogs.ShowDialog(0, 10, null, false);
		Z.GO.SetActive(true);
		Z.AI.SetTarget(PosZ);
		TSTrafficSpawner.I.SetSpawning(false, true);
		Z.AI.WasReachedTarget += OnCompanionReachedTarget;
	}

	/// <summary>
	/// Setting m_ZWasEnd lets Update start the zone analytics.
	/// </summary>
	private void OnCompanionReachedTarget()
	{
		UIGamePanel.I.gameObject.SetActive(true);
		FreeLookCam.I._SetState(CameraState.HANDLE);
		TSTrafficSpawner.I.SetSpawning(true, true);
		WalkerMetaController.I.IsSpawningOnDistance = true;
		MobileJoystick.I.Show();
		Z.GO.SetActive(false);
		PointToPlayerCar();
		m_ZWasEnd = true;
	}

	#region ITask implementation
	public void TaskRelease()
	{
		ShowTooltip(false);
		PlayerController.I.VehicleControl.InVeh -= OnPlayerEnterVehicle;
		PlayerController.I.VehicleControl.OutVeh -= OnPlayerExitVehicle;
		manager.Global.PlayerCar.LifeControl.OnDeath -= OnPlayerCarDeath;
		UnityEngine.Object.Destroy(gameObject);
	}

	private int stateTask;

	public int GetState()
	{
		return stateTask;
	}

	/// <summary>
	/// stateTask 2 marks failure; the guard makes repeated calls start only one 3 s fade-out, after
	/// which manager.TaskFail runs.
	/// </summary>
	public void TaskBreak()
	{
		ShowTooltip(false);
		if (stateTask == 2)
			return;
		stateTask = 2;
		FadeOut(manager.TaskFail, 3f);
	}
	#endregion

	/// <summary>
	/// Reports the first of North, South, West and East (checked in that order) that holds the
	/// player's control object, then stops; m_End is static, so no later instance reports either.
	/// </summary>
	[Serializable]
	private class AnalyticZonesForPart2
	{
		[SerializeField]
		private BoxCollider North;
		[SerializeField]
		private BoxCollider South;
		[SerializeField]
		private BoxCollider Center;
		[SerializeField]
		private BoxCollider West;
		[SerializeField]
		private BoxCollider East;

		private static bool m_End;

		private void EndZone(string zoneName)
		{
			m_End = true;
			RaisePlayerEnterZone(zoneName);
		}
	
		public void Update()
		{
			if (m_End)
			{
				return;
			}
			var playerPos = Player.CurrentObjectPlayerControl.position;
			if (IsInside(North, playerPos))
			{
				EndZone("North");
				return;
			}
			if (IsInside(South, playerPos))
			{
				EndZone("South");
				return;
			}
			if (IsInside(West, playerPos))
			{
				EndZone("West");
				return;
			}
			if (IsInside(East, playerPos))
			{
				EndZone("East");
				return;
			}
		}

		/// <summary>
		/// Collider.bounds is a world-space axis-aligned box, so a rotated zone is tested by its
		/// enclosing box.
		/// </summary>
		private bool IsInside(BoxCollider zone, Vector3 position)
		{
			return zone.bounds.Contains(position);
		}
	}
}
