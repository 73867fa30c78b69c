/*
 * A mission step that asks the player onto a roof and then moves them through a fade. Start runs
 * InitMission, which routes completion and failure to OnMissionEnded, fails on the player's death
 * and shows the roof prompt. Entering gotoInTrigger fades the screen to black over 2 seconds. At
 * full dark it starts the 2-second reveal, hides the prompt, moves the player to targetTeleport,
 * aims the camera at looooooooook and raises PlayerMoveEndToPortal. Once the reveal ends,
 * CheckGotoInTrigger reports true. Ending either way clears the handlers, waypoint and prompt and
 * destroys this GameObject; failure also calls the two DefendZedMission cancel methods.
 */
using Obfuscator.Attribute;
using System;
using UnityEngine;

namespace PrilaVan
{
  public class GoToHouseMission : IMission
  {
    [SerializeField]
    private Transform looooooooook;
    [SerializeField]
    private TriggerZone gotoInTrigger;
    private bool gotoInPlayerTriggerBool;
    [SerializeField]
    private Transform targetTeleport;
    private DestinationData playerDestination = new DestinationData();
    public static event System.Action PlayerMoveEndToPortal;

    private void Start()
    {
      // IsMissionEnd is set true first so that Update's early return holds until InitMission sets
      // it false at its end.
      IsMissionEnd = true;
      InitMission();
      gotoInTrigger.Enter += new System.Action(TriggerOn);
    }

    private void OnApplicationQuit()
    {
      DefendZedMission.PlayerSeeZedAnalytics_OnCancelling();
      DefendZedMission.AngryWave2on_OnCancelling();
    }

    protected void InitMission()
    {
      base.EndInit();
      OnCompleteMission += new System.Action<bool>(OnMissionEnded);
      OnMissionFailed += new System.Action<GameObject>(o => OnMissionEnded(false));
      PlayerController.I.ControlHealth.Healther.OnDeath += new System.Action<GameObject>(OnFailObjectDeath);
      TooltipShow(true, StaticData.RUL ? "Залезай на крышу" : "Get on the roof");
      IsMissionEnd = false;
    }

    private void OnFailObjectDeath(GameObject deadObject)
    {
      OnMissionFailed.Invoke(deadObject);
    }

    private void CleanupMission()
    {
      PlayerController.I.ControlHealth.Healther.OnDeath -= new System.Action<GameObject>(OnFailObjectDeath);
      ResetLocalWaypoint();
      TooltipShow(false, null);
    }

    protected void OnMissionEnded(bool success)
    {
      if (!success)
      {
        DefendZedMission.PlayerSeeZedAnalytics_OnCancelling();
        DefendZedMission.AngryWave2on_OnCancelling();
      }
      IsMissionEnd = true;
      CleanupMission();
      Destroy((UnityEngine.Object) gameObject);
    }

    [DoNotRename]
    public bool CheckGotoInTrigger()
    {
      return gotoInPlayerTriggerBool;
    }

    [DoNotRename]
    public void TriggerOn()
    {
      // Unsubscribing first means entering the zone again does not restart the fade sequence.
      gotoInTrigger.Enter -= new System.Action(TriggerOn);
      BlackScreen.Instance.Show(2f, new System.Action(OnScreenDarkened), false);
    }

    private void OnScreenDarkened()
    {
      BlackScreen.Instance.Hide(2f, new System.Action(OnScreenRevealed), false);
      TooltipShow(false, null);
      TeleportPlayer();
    }

    private void OnScreenRevealed()
    {
      gotoInPlayerTriggerBool = true;
    }

    private void Update()
    {
      // Waypoint checks with the player's position run only when m_CheckTimer.UpdateAndCheckEnd
      // returns true, not on every frame.
      if (IsMissionEnd || !m_CheckTimer.UpdateAndCheckEnd())
        return;
      SimpleWaypoint waypoint = GetCurrentTask();
      if ((UnityEngine.Object) waypoint != (UnityEngine.Object) null)
        waypoint.Check(playerDestination.SetPosition(Player.CurrentObjectPlayerControl.position));
      m_CheckTimer.AAANNNNAME_NO_TIMERSSSSS();
    }

    [DoNotRename]
    public void GoIntoHouse_OnActivation()
    {
      TeleportPlayer();
    }

    private void TeleportPlayer()
    {
      Player.CurrentObjectPlayerControl.position = targetTeleport.position;
      // Position and rotation are both copied, so the player faces the way targetTeleport does.
      Player.CurrentObjectPlayerControl.rotation = targetTeleport.rotation;
      FreeLookCam.I.SetLookAt(looooooooook);
      if (PlayerMoveEndToPortal == null)
        return;
      PlayerMoveEndToPortal();
    }
  }
}
