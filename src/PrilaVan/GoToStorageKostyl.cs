/*
 * A mission step in which the player must get into the truck Car1 provides and carry m_Zed. Start
 * runs InitMission, makes m_Zed immortal through its Healther and calls two DefendZedMission
 * methods. InitMission hooks vehicle entry and exit and routes completion and failure to
 * OnMissionEnded. The death of the truck, the player or m_Zed fails the mission. Entering a
 * vehicle sends GetInData to the current waypoint, and Update sends the player's position. Leaving
 * any vehicle takes m_Zed out of it and shows the truck prompt again. The public methods give
 * waypoints flags to test and actions to call, such as confirming, showing, hiding or destroying
 * m_Zed.
 */
using Obfuscator.Attribute;
using System;
using UnityEngine;

namespace PrilaVan
{
  public class GoToStorageKostyl : IMission
  {
    private bool m_GetZed;
    [SerializeField]
    private PrefabSpawnerForGetin Car1;
    [SerializeField]
    private CharacterInfo m_Zed;
    private DestinationData playerDestination = new DestinationData();
    public static event System.Action PlayerToCargo;

    private void Start()
    {
      IsMissionEnd = true;
      InitMission();
      MakeZedImmortal(true);
      DefendZedMission.ZedSetBombAnalytics();
      DefendZedMission.ZedSetBombAnalytics_OnCancelling();
    }

    private void OnApplicationQuit()
    {
      DefendZedMission.PlayerSeeZedAnalytics_OnCancelling();
      DefendZedMission.AngryWave2on_OnCancelling();
    }

    protected void InitMission()
    {
      base.EndInit();
      PlayerController.I.VehicleControl.InVeh += new System.Action<VehicleInfo>(OnPlayerInVehicle);
      OnCompleteMission += new System.Action<bool>(OnMissionEnded);
      OnMissionFailed += new System.Action<GameObject>(o => OnMissionEnded(false));
      // Losing the truck, the player or m_Zed each fails the mission through OnFailObjectDeath.
      Car1.Get().LifeControlVehicle.OnDeath += new System.Action<GameObject>(OnFailObjectDeath);
      PlayerController.I.ControlHealth.Healther.OnDeath += new System.Action<GameObject>(OnFailObjectDeath);
      m_Zed.LifeControl.OnDeath += new System.Action<GameObject>(OnFailObjectDeath);
      IsMissionEnd = false;
      // The truck prompt appears here and again each time the player leaves a vehicle.
      ShowGetInTruckHint();
      PlayerController.I.VehicleControl.OutVeh += new System.Action<VehicleInfo>(OnPlayerOutVehicle);
    }

    private void ShowGetInTruckHint()
    {
      TooltipShow(true, StaticData.RUL ? "Садись в грузовик" : "Get in the truck");
    }

    private void OnFailObjectDeath(GameObject deadObject)
    {
      OnMissionFailed.Invoke(deadObject);
    }

    private void CleanupMission()
    {
      Car1.Get().LifeControlVehicle.OnDeath -= new System.Action<GameObject>(OnFailObjectDeath);
      PlayerController.I.ControlHealth.Healther.OnDeath -= new System.Action<GameObject>(OnFailObjectDeath);
      PlayerController.I.VehicleControl.OutVeh -= new System.Action<VehicleInfo>(OnPlayerOutVehicle);
      PlayerController.I.VehicleControl.InVeh -= new System.Action<VehicleInfo>(OnPlayerInVehicle);
      m_Zed.LifeControl.OnDeath -= new System.Action<GameObject>(OnFailObjectDeath);
      ResetLocalWaypoint();
      TooltipShow(false, null);
    }

    private void OnPlayerOutVehicle(VehicleInfo vehicle)
    {
      // m_Zed is forced out of whichever vehicle was left, and UncompleteImp is then called before
      // the player returns.
      vehicle.DetailsVehicle.ExitPass(m_Zed.gameObject, MotoVisualRemove.Force, false);
      ShowGetInTruckHint();
      UncompleteImp();
    }

    protected void OnMissionEnded(bool success)
    {
      // Only failure calls the two DefendZedMission cancel methods; both outcomes then clean up
      // and destroy this GameObject.
      if (!success)
      {
        DefendZedMission.PlayerSeeZedAnalytics_OnCancelling();
        DefendZedMission.AngryWave2on_OnCancelling();
      }
      IsMissionEnd = true;
      CleanupMission();
      Destroy((UnityEngine.Object) gameObject);
    }

    private void OnPlayerInVehicle(VehicleInfo vehicle)
    {
      SimpleWaypoint waypoint = GetCurrentTask();
      // The entered vehicle reaches the waypoint as GetInData only while a current waypoint
      // exists.
      if (!((UnityEngine.Object) waypoint != (UnityEngine.Object) null))
        return;
      waypoint.Check(new GetInData(vehicle));
    }

    private void Update()
    {
      if (IsMissionEnd || !m_CheckTimer.UpdateAndCheckEnd())
        return;
      SimpleWaypoint waypoint = GetCurrentTask();
      if ((UnityEngine.Object) waypoint != (UnityEngine.Object) null)
        waypoint.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
      m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
    }

    [DoNotRename]
    public void ZedConfirmed()
    {
      m_GetZed = true;
      // Sets the flag that GetZed reports and opens the MissionsDialogs dialog addressed by 2 and
      // 17, with no callback.
      MissionsDialogs.ShowDialog(2, 17, (System.Action) null, true);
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
      // Both m_Zed and its GameObject are checked, so a second call after the character is gone
      // does nothing.
      if (!((UnityEngine.Object) m_Zed != (UnityEngine.Object) null) || !((UnityEngine.Object) m_Zed.gameObject != (UnityEngine.Object) null))
        return;
      Destroy((UnityEngine.Object) m_Zed.gameObject);
    }

    [DoNotRename]
    public void MakeZedImmortal(bool value)
    {
      // Requires a Healther on m_Zed's GameObject.
      m_Zed.GetComponent<Healther>().Immortal = value;
    }

    [DoNotRename]
    public void PlayerSeatInTruck()
    {
      // The prompt includes IMission.Mortinas_a in either language, and PlayerToCargo is raised
      // only when it has subscribers.
      TooltipShow(true, StaticData.RUL ? "Едь к заводу " + IMission.Mortinas_a : "Go to the " + IMission.Mortinas_a + " factory");
      if (PlayerToCargo == null)
        return;
      PlayerToCargo();
    }

    public static event System.Action PlayerMoveEndToGetOutZed;

    [DoNotRename]
    public void Storage_OnActivation()
    {
      if (PlayerMoveEndToGetOutZed == null)
        return;
      PlayerMoveEndToGetOutZed();
    }

    [DoNotRename]
    public bool IsThisTrueCargo()
    {
      // True when the vehicle returned by Player.Info.GetCarControl.AAAAAAAAAAAAAApo() is the same
      // object that Car1.Get() returns.
      return (UnityEngine.Object) Player.Info.GetCarControl.AAAAAAAAAAAAAApo() == (UnityEngine.Object) Car1.Get();
    }
  }
}
