/*
 * Runs a mission that sends the player to m_Zed and a truck. Start subscribes to m_Zed's seating
 * and death events and to the player's vehicle and death events, makes m_Zed immortal, and shows
 * the first tooltip. A death of the player or of m_Zed fails the mission, and EndMission then
 * unsubscribes, destroys m_Zed and destroys the mission object. Update checks the current waypoint
 * against the player's position on a timer. Once ZedCarCheck turns the check on, Update also
 * switches the tooltip and a map marker depending on whether m_Zed rides with the player.
 */
using Obfuscator.Attribute;
using UnityEngine;
using System;

namespace PrilaVan
{
	public class GetTruckMission : IMission
	{
		[SerializeField]
		private GameObject zedMappedObject;

		[SerializeField]
		private PrefabSpawnerForGetin Car1;

        [SerializeField]
        private CharacterInfo m_Zed;

		private bool zedCarCheck;

		private bool noZed;

		private bool noZedTemp;

		private bool m_GetZed;

		private DestinationData playerDestination = new DestinationData();


        public static event Action PlayerToZed;

        public static event Action PlayerMoveEndToCargo;

        public static event Action ZedSeatToVeh;

		private void OnZedEndSeat()
		{
			// It unsubscribes itself first, so ZedSeatToVeh fires only the first time m_Zed
			// finishes seating.
			m_Zed.GetCarControl.EndSeat -= OnZedEndSeat;
			if (ZedSeatToVeh != null)
			{
				ZedSeatToVeh();
			}
		}

		private void Start()
		{
			// The mission stays marked as ended until InitMission finishes, which keeps Update
			// idle during setup.
			IsMissionEnd = true;
			m_Zed.GetCarControl.EndSeat += OnZedEndSeat;
			InitMission();
			MakeZedImmortal(true);
		}

		private void OnSomeoneDied(GameObject deadObject)
		{
			OnMissionFailed(deadObject);
		}

		protected void InitMission()
		{
			base.EndInit();
			PlayerController.I.VehicleControl.InVeh += OnPlayerInVehicle;
			OnCompleteMission += EndMission;
			// This anonymous handler cannot be removed later; a failure ends the mission with
			// success false.
			OnMissionFailed += delegate
			{
				EndMission(false);
			};
			PlayerController.I.ControlHealth.Healther.OnDeath += OnSomeoneDied;
			m_Zed.LifeControl.OnDeath += OnSomeoneDied;
			IsMissionEnd = false;
			PlayerController.I.VehicleControl.OutVeh += OnPlayerOutVehicle;
			TooltipShow(true, StaticData.RUL ? "Езжай за " + Z_om + "!" : "Go to " + Z_om + "!");
		}

		private void OnPlayerOutVehicle(VehicleInfo vehicle)
		{
		}

		private void Unsubscribe()
		{
			if (Car1 != null)
			{
				VehicleInfo vehicleInfo = Car1.Get();
				if (vehicleInfo != null)
				{
					vehicleInfo.LifeControlVehicle.OnDeath -= OnSomeoneDied;
				}
			}
			PlayerController.I.ControlHealth.Healther.OnDeath -= OnSomeoneDied;
			PlayerController.I.VehicleControl.OutVeh -= OnPlayerOutVehicle;
			PlayerController.I.VehicleControl.InVeh -= OnPlayerInVehicle;
			m_Zed.LifeControl.OnDeath -= OnSomeoneDied;
			if (m_Zed != null && m_Zed.gameObject != null)
			{
				UnityEngine.Object.Destroy(m_Zed.gameObject);
			}
			ResetLocalWaypoint();
			TooltipShow(false, null);
		}

		protected void EndMission(bool success)
		{
			// success is not read; both outcomes tear down the same way.
			IsMissionEnd = true;
			Unsubscribe();
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void OnPlayerInVehicle(VehicleInfo vehicle)
		{
			// Entering any vehicle passes that vehicle to the current waypoint's Check; the event
			// is ignored when there is no current waypoint.
			SimpleWaypoint simpleWaypoint = GetCurrentTask();
			if (simpleWaypoint != null)
			{
				simpleWaypoint.Check(new GetInData(vehicle));
			}
		}

		private void Update()
		{
			if (IsMissionEnd)
			{
				return;
			}
			// Waypoint checks run only when m_CheckTimer reports its end, not every frame, and
			// AAANNNNAME_NO_TIMERSSSSS is called after each check.
			if (m_CheckTimer.UpdateAndCheckEnd())
			{
				SimpleWaypoint simpleWaypoint = GetCurrentTask();
				if (simpleWaypoint != null)
				{
					simpleWaypoint.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
				}
				m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
			}
			if (!zedCarCheck)
			{
				return;
			}
			// noZed is true when the player is in a vehicle but m_Zed is not; the tooltip changes
			// only when this value flips, not every frame.
			noZed = Player.Info.GetCarControl.CharInVehicle && !m_Zed.GetCarControl.CharInVehicle;
			if (noZedTemp != noZed)
			{
				noZedTemp = noZed;
				if (noZed)
				{
					TooltipShow(true, StaticData.RUL ? "Подбери " + Z_a + "!" : "Pick up " + Z_a + "!");
				}
				else
				{
					TooltipShow(true, StaticData.RUL ? "Доберись до грузовика" : "Get to the truck");
				}
			}
			// The marker shows only while the player has a non-null AAAAAAAAAAAAAApo result that
			// differs from m_Zed's, and it is hidden otherwise.
			if ((bool)zedMappedObject)
			{
				if (Player.Info.GetCarControl.AAAAAAAAAAAAAApo() != null && Player.Info.GetCarControl.AAAAAAAAAAAAAApo() !=  m_Zed.GetCarControl.AAAAAAAAAAAAAApo())
				{
					if (!zedMappedObject.activeSelf)
					{
						zedMappedObject.SetActive(true);
					}
				}
				else if (zedMappedObject.activeSelf)
				{
					zedMappedObject.SetActive(false);
				}
			}
		}

		[DoNotRename]
		public void ZedCarCheck(bool value)
		{
			zedCarCheck = value;
			// Turning the check off hides the tooltip; turning it on shows nothing until Update
			// sees noZed change.
			if (!value)
			{
				TooltipShow(false, null);
			}
		}

		[DoNotRename]
		public void GoToZed_OnActivation()
		{
			StartGoToZed();
			TooltipShow(true, StaticData.RUL ? "Доберись до грузовика" : "Get to the truck");
		}

		private void StartGoToZed()
		{
			// Recorded so that GetZed can report whether this step has started.
			m_GetZed = true;
			MissionsDialogs.ShowDialog(2, 17, null, true);
			if (PlayerToZed != null)
			{
				PlayerToZed();
			}
		}

		[DoNotRename]
		public bool GetZed()
		{
			return m_GetZed;
		}

		[DoNotRename]
		public void ActiveZed(bool value)
		{
			m_Zed.gameObject.SetActive(value);
		}

		[DoNotRename]
		public void DestroyZed()
		{
			UnityEngine.Object.Destroy(m_Zed.gameObject);
			if (PlayerMoveEndToCargo != null)
			{
				PlayerMoveEndToCargo();
			}
		}

		[DoNotRename]
		public void MakeZedImmortal(bool value)
		{
			// m_Zed's object needs a Healther component for this call to work.
			m_Zed.GetComponent<Healther>().Immortal = value;
		}
	}
}
