/*
 * A scripted first-drive tutorial. InitTutorial stops walker and police spawning and places the
 * player at m_PlayerPos. It fixes the camera on the car zone, makes the spawned car immortal,
 * turns vehicle control off and shows the Moving splash. Entering the car zone shows the CarSeat
 * splash, and closing it seats the player in the car by code. Inside the car, a fence prompt
 * appears. Destroying either m_Zabor object switches the prompt to the checkpoint. Reaching
 * m_CarTargetTriggerZone in that car restores spawning and the car's mortality, completes mission
 * 1 and raises PlayerGoToCheckpoint and End. OnDestroy turns vehicle control and UIGamePanel.I.CEB
 * back on.
 */
using Obfuscator.Attribute;
using System;
using UnityEngine;

namespace PrilaVan
{
  public class NewRunDriveTutorial_GameScene1 : IMission
  {
    [SerializeField]
    private Transform m_PlayerPos;
    [SerializeField]
    private TriggerZone m_CarTriggerZone;
    [SerializeField]
    private TriggerZone m_CarTargetTriggerZone;
    [SerializeField]
    private SpawnerForWaypoint m_CarSpawner;
    private bool m_GoToCar;
    private bool m_DriveToHome;
    private VehicleInfo m_VehicleInfo;
    private bool m_IsVehTutor;
    [SerializeField]
    private SpawnerForWaypoint m_Zabor1;
    [SerializeField]
    private SpawnerForWaypoint m_Zabor2;
    private bool m_IsDestroyedZabor;
    private DestinationData playerDestination = new DestinationData();
    public static event System.Action PlayerSeatInVehicle;

    private void InitTutorial()
    {
      AbleGetTank(true);
      WalkerMetaController.I.IsSpawningOnDistance = false;
      WalkerMetaController.I.DeactiveWalkers();
      FMPoliceController.DespawnAllControllers();
      FMPoliceController.SetSpawnStopAll(true);
      BlackScreen.Instance.Hide(-1f, null, false);
      Tutorial.CharacterHelper.ChangeActivePlayerAndPassenger(m_PlayerPos);
      // This is the vector from the player to the car zone. A player at (0,0,0) and a zone at
      // (10,0,5) give (10,0,5), so the fixed camera faces the car.
      FreeLookCam.I.LookAtDirection = -Player.Info.TF.position + m_CarTriggerZone.transform.position;
      FreeLookCam.I._SetState(CameraState.FixedDirection);
      FreeLookCam.I.SetLookAt(m_CarTriggerZone.transform);
      m_CarTriggerZone.Enter += new System.Action(OnCarZoneEnter);
      // Both zone handlers are added now; OnCarTargetZoneEnter ignores entries until the player is
      // in m_VehicleInfo.
      m_CarTargetTriggerZone.Enter += new System.Action(OnCarTargetZoneEnter);
      m_VehicleInfo = m_CarSpawner.Get().GetComponent<VehicleInfo>();
      // The immortal flag is set only when the vehicle's life control is a CarLife; any other type
      // is left unchanged.
      CarLife lifeControlVehicle = (object) m_VehicleInfo.LifeControlVehicle as CarLife;
      if ((UnityEngine.Object) lifeControlVehicle != (UnityEngine.Object) null)
        lifeControlVehicle.Immortal = true;
      // Only OnDestroy turns this back on.
      PlayerController.I.VehicleControl.SetControlActive(false);
      ShowDriveHint(false);
      SplashTutorial.I.TutorialIsOff += new System.Action(OnMovingTutorialOff);
      SplashTutorial.I.ShowTutorial(SplashTutorialType.Moving);
      EndInit();
    }

    private void OnMovingTutorialOff()
    {
      SplashTutorial.I.TutorialIsOff -= new System.Action(OnMovingTutorialOff);
      // Closing the Moving splash moves the camera from the fixed direction to CameraState.HANDLE.
      FreeLookCam.I._SetState(CameraState.HANDLE);
    }

    private void OnCarZoneEnter()
    {
      m_CarTriggerZone.Enter -= new System.Action(OnCarZoneEnter);
      SplashTutorial.I.ShowTutorial(SplashTutorialType.CarSeat);
      SplashTutorial.I.TutorialIsOff += new System.Action(OnCarSeatTutorialOff);
    }

    private void OnCarSeatTutorialOff()
    {
      SplashTutorial.I.TutorialIsOff -= new System.Action(OnCarSeatTutorialOff);
      PlayerController.I.VehicleControl.InVeh += new System.Action<VehicleInfo>(OnPlayerInVehicle);
      PlayerController.I.VehicleControl.OutVeh += new System.Action<VehicleInfo>(OnPlayerOutVehicle);
      // InVeh and OutVeh are hooked just before SitInVehicle, so they are already in place for
      // this seating.
      PlayerController.I.VehicleControl.SitInVehicle(m_VehicleInfo);
    }

    private void OnPlayerInVehicle(VehicleInfo vehicle)
    {
      if (!m_IsVehTutor)
      {
        m_IsVehTutor = true;
        // m_IsVehTutor makes the CarDrive splash appear only once, 0.2 seconds after the first
        // entry, even if the player leaves and gets back in.
        TimerController.SetTimer(0.2f, () => SplashTutorial.I.ShowTutorial(SplashTutorialType.CarDrive), true);
      }
      m_GoToCar = true;
      ShowFenceHint();
      // Removing before adding keeps a single OnObjectDestructed subscription across repeated
      // entries.
      DestructibleObjectOnCollision.Destructed -= new System.Action<GameObject>(OnObjectDestructed);
      DestructibleObjectOnCollision.Destructed += new System.Action<GameObject>(OnObjectDestructed);
      UIGamePanel.I.CEB.Active(false);
      if (PlayerSeatInVehicle != null)
        PlayerSeatInVehicle();
    }

    private void OnPlayerOutVehicle(VehicleInfo vehicle)
    {
      ShowDriveHint(false);
      m_GoToCar = false;
      // Leaving clears m_GoToCar and shows the seat prompt again, while m_IsDestroyedZabor keeps
      // its value.
      UncompleteImp();
    }

    private void OnCarTargetZoneEnter()
    {
      // Entries on foot or in any other vehicle are ignored, and the handler stays subscribed for
      // a later try.
      if ((UnityEngine.Object) PlayerController.I.VehicleControl.GetVehicle() != (UnityEngine.Object) m_VehicleInfo)
        return;
      m_CarTargetTriggerZone.Enter -= new System.Action(OnCarTargetZoneEnter);
      PlayerController.I.VehicleControl.InVeh -= new System.Action<VehicleInfo>(OnPlayerInVehicle);
      PlayerController.I.VehicleControl.OutVeh -= new System.Action<VehicleInfo>(OnPlayerOutVehicle);
      MissionTooltip.Hide();
      m_DriveToHome = true;
      if (PlayerGoToCheckpoint != null)
        PlayerGoToCheckpoint();
      WalkerMetaController.I.IsSpawningOnDistance = true;
      FMPoliceController.SetSpawnStopAll(false);
      AbleGetTank(false);
      // The car is unparented and made mortal again, which undoes InitTutorial's immortality.
      m_VehicleInfo.transform.SetParent((Transform) null);
      CarLife lifeControlVehicle = (object) m_VehicleInfo.LifeControlVehicle as CarLife;
      if ((UnityEngine.Object) lifeControlVehicle != (UnityEngine.Object) null)
        lifeControlVehicle.Immortal = false;
      TooltipShow(false, null);
      MiniKostilMissionController.I.COMPLETE_MISSION(1);
      if (End == null)
        return;
      End();
    }

    [DoNotRename]
    public bool GoToCar_Condition()
    {
      return m_GoToCar;
    }

    [DoNotRename]
    public bool DriveToHome_Condition()
    {
      return m_DriveToHome;
    }

    private void ShowDriveHint(bool toCheckpoint)
    {
      if (toCheckpoint)
        TooltipShow(true, StaticData.RUL ? "Доберись до отметки" : "Get to checkpoint");
      else
        TooltipShow(true, StaticData.RUL ? "Садись в тачку" : "Seat in car");
    }

    private void ShowFenceHint()
    {
      TooltipShow(true, StaticData.RUL ? "Сбей забор" : "Shoot down the fence");
    }

    [DoNotRename]
    public bool OnTrigger_DestroyedZabor()
    {
      return m_IsDestroyedZabor;
    }

    private void OnObjectDestructed(GameObject destructed)
    {
      // Only the objects returned by m_Zabor1 or m_Zabor2 count. The first of them to be destroyed
      // ends the subscription and switches the prompt to the checkpoint.
      if (!((UnityEngine.Object) m_Zabor1.Get() == (UnityEngine.Object) destructed) && !((UnityEngine.Object) m_Zabor2.Get() == (UnityEngine.Object) destructed))
        return;
      DestructibleObjectOnCollision.Destructed -= new System.Action<GameObject>(OnObjectDestructed);
      m_IsDestroyedZabor = true;
      ShowDriveHint(true);
    }

    private void OnDestroy()
    {
      DestructibleObjectOnCollision.Destructed -= new System.Action<GameObject>(OnObjectDestructed);
      // PlayerController.Can and the UIGamePanel null checks let teardown skip objects that are
      // already gone.
      if (PlayerController.Can)
      {
        PlayerController.I.VehicleControl.SetControlActive(true);
        PlayerController.I.VehicleControl.InVeh -= new System.Action<VehicleInfo>(OnPlayerInVehicle);
        PlayerController.I.VehicleControl.OutVeh -= new System.Action<VehicleInfo>(OnPlayerOutVehicle);
      }
      if (!((UnityEngine.Object) UIGamePanel.I != (UnityEngine.Object) null) || !((UnityEngine.Object) UIGamePanel.I.CEB != (UnityEngine.Object) null))
        return;
      UIGamePanel.I.CEB.Active(true);
    }

    public static event System.Action PlayerGoToCheckpoint;

    public static event System.Action End;

    private void Start()
    {
      InitTutorial();
    }

    private void Update()
    {
      // Waypoint checks with the player's position run only when m_CheckTimer.UpdateAndCheckEnd
      // returns true, not on every frame.
      if (IsMissionEnd || !m_CheckTimer.UpdateAndCheckEnd())
        return;
      SimpleWaypoint waypoint = GetCurrentTask();
      if ((UnityEngine.Object) waypoint != (UnityEngine.Object) null)
        waypoint.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
      m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
    }
  }
}
