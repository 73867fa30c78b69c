/*
 * Runs a cover-to-cover hallway combat mode. StartCombat starts CurrentMission, sends the player's
 * AI to the start cover and raises OnCombatStart, whose handler hooks touch, animation and
 * target-reached events, turns police off and swaps the free-look camera for FlyingCamera. During
 * combat, swipes move the player to the previous, right or left cover point, and input stays
 * locked through SetRunning until the AI reaches the point and takes cover. Mission completion
 * calls EndCombat, whose OnCombatEnd handler undoes this setup and activates EndGovnoETO two
 * seconds later.
 */
using System;
using System.Collections;
using PrilaVan;
using UnityEngine;
using UnityEngine.Events;

public class NewCoverSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance and never cleared here.
    /// </summary>
    public static NewCoverSystem Instance { get; private set; }

    public HallwayMission CurrentMission;

    private Transform overridePoint;
    public RuntimeAnimatorController DefaultController;
    public RuntimeAnimatorController HallwayController;

    [Header("Camera, touchpads, buttons: ")]
    private FreeLookCam freeLookCam;
    private TouchPad touchPad;
    private Vector2 touchStartPoint;
    public FlyingCamImproved FlyingCamera;

    [Header("Player controller: ")]
    public MainCharacterHallwayController playerHallwayControl;
    private PlayerCrosshair crosshair;
    private Transform playerTransform;
    private ImprovedAICharacterControl playerAI;

    private EnemyHallway targetEnemy;

    public event Action OnCombatStart;
    public event Action OnCombatEnd;
    public event Action<bool> OnRunning;

    private float shootTimer = 0;
    public bool InCombat = false;
    private bool isAiming = false;
    private bool isRunning = false;
    /// <summary>
    /// True while FlyingCamera flies to a cover's camera point; swipes are ignored until
    /// HandleFlyEnd or SetCombat(false) clears it.
    /// </summary>
    private bool isCameraFlying = false;
    public PrilaVan.SwitchTrigger EndGovnoETO;

    private Coroutine snapCoroutine;

    private bool shootingLocked = false;
    private bool isShooting = false;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // StartCombat and the handlers use these cached references, so they should not run before
        // Start has cached them; this also replaces any FlyingCamera set in the inspector.
        freeLookCam = FreeLookCam.I;
        playerTransform = Player.Info.TF;
        playerAI = Player.Info.AI;
        crosshair = PlayerCrosshair.Instance;
        touchPad = TouchPad.I;
        FlyingCamera = FlyingCamImproved.I;
    }

    private void OnEnable()
    {
        // The combat handlers are attached only while the component is enabled, so disabling it
        // between StartCombat and EndCombat stops OnCombatEnd from undoing the combat setup.
        OnCombatStart += HandleCombatStart;
        OnCombatEnd += HandleCombatEnd;
    }

    private void OnDisable()
    {
        OnCombatStart -= HandleCombatStart;
        OnCombatEnd -= HandleCombatEnd;

        // Unity's bool conversion treats destroyed objects as false, so this is skipped while the
        // player is being torn down.
        if (Player.Info && Player.Info.MoveControl) Player.Info.MoveControl.IsCrouch = false;
    }

    private void HandleTouchStart(TouchPad.TouchPadArgs args)
    {
        // Stored so that HandleTouchEnd can measure the swipe from start to end.
        touchStartPoint = args.StartPoint;
    }

    private void HandleTouchEnd(TouchPad.TouchPadArgs args)
    {
        if (InCombat && !isCameraFlying && overridePoint == null)
        {
            Vector2 endPoint = args.EndPoint;
            float deltaX = endPoint.x - touchStartPoint.x;
            float deltaY = endPoint.y - touchStartPoint.y;
            // negAbsX is -|deltaX|.
            float negAbsX = deltaX > 0.0 ? -deltaX : deltaX;
            // A back move needs the swipe to be mostly downward. For example, delta (20, -50)
            // gives -50 < -20 and goes back, while (80, -50) fails here and then moves right
            // because 80 > 60.
            if (deltaY < 0f && deltaY < negAbsX) //пытаемся отойти назад относительно выбранного пути
            {
                if(CurrentMission.CanReturn())
                {
                    // The target, highlight and camera point are read from PreviousCoverPoint
                    // before ReturnToPrevious is called, so they refer to the point as it was at
                    // the swipe.
                    playerHallwayControl.ResetToCenter();
                    playerAI.SetTarget(CurrentMission.PreviousCoverPoint.selfTransform);
                    CurrentMission.PreviousCoverPoint.DeactivateHightLightEffect();
                    if (CurrentMission.PreviousCoverPoint.CameraPointTransform)
                    {
                        isCameraFlying = true;
                        FlyingCamera.AAAAAAAAAAAAAAAAgg(CurrentMission.PreviousCoverPoint.CameraPointTransform);
                        // HandleFlyEnd removes this subscription on the first OnFlyEnd. Without a
                        // camera point, no flight starts and isCameraFlying stays false.
                        FlyingCamera.OnFlyEnd += HandleFlyEnd;
                    }
                    CurrentMission.ReturnToPrevious();//переопределяем точку укрытия как ту, за которой стоит игрок (возвращаемся)
                    // Locks the touch pad, crosshair and attack button until HandleTargetReached
                    // unlocks them.
                    SetRunning(true);
                }
            }
            else if (deltaX > 60f)//по горизонтали
            {
                if(CurrentMission.CanMoveRight()) //есть укрытие справа
                {
                    playerHallwayControl.ResetToCenter();
                    playerAI.SetTarget(CurrentMission.CurrentCoverPoint.RightNode.selfTransform);
                    CurrentMission.CurrentCoverPoint.RightNode.DeactivateHightLightEffect();
                    if (CurrentMission.CurrentCoverPoint.RightNode.CameraPointTransform)
                    {
                        isCameraFlying = true;
                        FlyingCamera.AAAAAAAAAAAAAAAAgg(CurrentMission.CurrentCoverPoint.RightNode.CameraPointTransform);
                        FlyingCamera.OnFlyEnd += HandleFlyEnd;
                    }
                    CurrentMission.MoveRight();
                    SetRunning(true);
                }
            }
            else if (deltaX < -60f && CurrentMission.CanMoveLeft())//есть укрытие слева
            {
                playerHallwayControl.ResetToCenter();
                playerAI.SetTarget(CurrentMission.CurrentCoverPoint.LeftNode.selfTransform);
                CurrentMission.CurrentCoverPoint.LeftNode.DeactivateHightLightEffect();

                if (CurrentMission.CurrentCoverPoint.LeftNode.CameraPointTransform)
                {
                    isCameraFlying = true;
                    FlyingCamera.AAAAAAAAAAAAAAAAgg(CurrentMission.CurrentCoverPoint.LeftNode.CameraPointTransform);
                    FlyingCamera.OnFlyEnd += HandleFlyEnd;
                }
                CurrentMission.MoveLeft();
                SetRunning(true);
            }
        }
    }

    /// <summary>
    /// Acts as a one-shot handler, removing itself on the first flight end.
    /// </summary>
    public void HandleFlyEnd()
    {
        FlyingCamera.OnFlyEnd -= HandleFlyEnd;
        isCameraFlying = false;
    }

    public void StartCombat()
    {
        // The camera setup runs even when CurrentMission is null, and then it leaves FlyingCamera
        // enabled, which OnDestroy uses to decide whether to clean up.
        FlyingCamera.enabled = true;
        FlyingCamera.AAAAAAAAAAAAAAAAAAAgo(0, 0, 0);
        FlyingCamera.AAAAAAAAAAAAAAAAAAAgn(0, 0, 0);
        FlyingCamera.FlySpeed = 0.4f;
        if (CurrentMission != null)
        {
            CurrentMission.StartMission();
            // EndCombat removes this subscription, so each started mission ends combat once.
            CurrentMission.MissionCompleteEvent += EndCombat;

            if(CurrentMission.StartPoint)
            {
                CurrentMission.ResetToStartPoint();
                playerAI.Agent.enabled = true;
                playerAI.SetTarget(CurrentMission.CurrentCoverPoint.selfTransform);

                if (CurrentMission.StartPoint.CameraPointTransform)
                {
                    // The camera is put straight onto the start camera point before the flight
                    // call, so it does not travel there from its previous place.
                    FlyingCamera.transform.position = CurrentMission.StartPoint.CameraPointTransform.position;
                    FlyingCamera.transform.rotation = CurrentMission.StartPoint.CameraPointTransform.rotation;
                    FlyingCamera.AAAAAAAAAAAAAAAAgg(CurrentMission.StartPoint.CameraPointTransform);
                }
            }

            // Raised only when a mission exists; HandleCombatStart receives it while this
            // component is enabled.
            if (OnCombatStart != null) OnCombatStart();
        }
    }

    public void EndCombat()
    {
        if (CurrentMission != null)
        {
            // Unsubscribes before FinishMission. CurrentMission is cleared only after OnCombatEnd,
            // so listeners can still read the finished mission; with no mission the call does
            // nothing.
            CurrentMission.MissionCompleteEvent -= EndCombat;
            CurrentMission.FinishMission();

            if (OnCombatEnd != null) OnCombatEnd();

            CurrentMission = null;
        }
    }

    public void EnablePolice()
    {
        // Turns police spawning and events back on, with stars reset to 0 and a range of 0 to 5.
        FMPoliceController.SetSpawnStopAll(false);
        FMPoliceTraffic.StopPoliceEvent(false);
        EventsHandlerPolice.I.Active(true);

        ControllerMiscPolice.I.Stars = 0;
        ControllerMiscPolice.I.MaxStar = 5;
        ControllerMiscPolice.I.MinStar = 0;
    }

    public void DisablePolice()
    {
        // Stops new spawns, removes existing police controllers and traffic, sets every star value
        // to 0 and turns the police events off.
        FMPoliceController.SetSpawnStopAll(true);
        FMPoliceTraffic.StopPoliceEvent(true);
        FMPoliceController.DespawnAllControllers();
        FMPoliceTraffic.DestroyAll();

        ControllerMiscPolice.I.Stars = 0;
        ControllerMiscPolice.I.MaxStar = 0;
        ControllerMiscPolice.I.MinStar = 0;
        EventsHandlerPolice.I.Active(false);
    }

    private void HandleCombatStart()
    {
        // The player's collider is made thinner and taller during combat; HandleCombatEnd and
        // OnDestroy restore radius 0.3 and height 2.
        Player.Info.GO.GetComponent<CapsuleCollider>().radius = 0.1f;
        Player.Info.GO.GetComponent<CapsuleCollider>().height = 2.2f;

        touchPad.StartTouch += HandleTouchStart;
        touchPad.EndTouch += HandleTouchEnd;
        SetCombat(true);
        playerHallwayControl.OnEndShootingAnimation += HandleShootingAnimationEnd;
        playerAI.WasReachedTarget += HandleTargetReached;
        DisablePolice();

        freeLookCam.enabled = false;
        FlyingCamera.enabled = true;
        FlyingCamera.AAAAAAAAAAAAAAAAAAAgo(0, 0, 0);
        FlyingCamera.AAAAAAAAAAAAAAAAAAAgn(0, 0, 0);
        FlyingCamera.FlySpeed = 0.4f;

        // The player starts out running to the start cover; HandleTargetReached clears this flag
        // on arrival.
        isRunning = true;
    }

    private void HandleCombatEnd()
    {
        // Reverses HandleCombatStart step by step: collider size, cameras, touch and animation
        // handlers, and police.
        Player.Info.GO.GetComponent<CapsuleCollider>().radius = 0.3f;
        Player.Info.GO.GetComponent<CapsuleCollider>().height = 2f;

        FlyingCamera.enabled = false;
        freeLookCam.enabled = true;
        touchPad.StartTouch -= HandleTouchStart;
        touchPad.EndTouch -= HandleTouchEnd;
        SetCombat(false);
        EnablePolice();
        PlayerController.I.TryInitTouches();
        playerHallwayControl.OnEndShootingAnimation -= HandleShootingAnimationEnd;
        playerAI.WasReachedTarget -= HandleTargetReached;
        isRunning = false;
        Player.Info.MoveControl.IsCrouch = false;
        // Called by name after 2 seconds, so EndActive must keep that exact name.
        Invoke(nameof(EndActive), 2f);
    }

    private void OnDestroy()
    {
        // An enabled FlyingCamera is taken to mean combat was still on; the same cleanup as
        // HandleCombatEnd runs, but without turning police back on or scheduling EndActive.
        if(FlyingCamera && FlyingCamera.enabled)
        {
            if(Player.Info != null && Player.Info.GO != null)
            {
                Player.Info.GO.GetComponent<CapsuleCollider>().radius = 0.3f;
                Player.Info.GO.GetComponent<CapsuleCollider>().height = 2f;
            }

            FlyingCamera.enabled = false;
            freeLookCam.enabled = true;
            touchPad.StartTouch -= HandleTouchStart;
            touchPad.EndTouch -= HandleTouchEnd;
            SetCombat(false);
            PlayerController.I.TryInitTouches();

            // Skips the unsubscribe if the hallway controller is already gone during scene
            // teardown.
            if (playerHallwayControl != null && playerHallwayControl.gameObject != null)
            {
                playerHallwayControl.OnEndShootingAnimation -= HandleShootingAnimationEnd;
                playerAI.WasReachedTarget -= HandleTargetReached;
            }

            isRunning = false;
            
            if(Player.Info && Player.Info.MoveControl)
            Player.Info.MoveControl.IsCrouch = false;
        }
    }

    [Obfuscator.Attribute.DoNotRename]
    private void EndActive()
    {
        Player.Info.MoveControl.IsCrouch = false;
        EndGovnoETO.SetActive();
    }

    public void SetCombat(bool inCombat)
    {
        // Leaving combat also drops any pending flight handler, so a later OnFlyEnd cannot affect
        // the next combat.
        InCombat = inCombat;

        if (!inCombat)
        {
            FlyingCamera.OnFlyEnd -= HandleFlyEnd;
            isCameraFlying = false;
            FlyingCamera.AAAAAAAAAAAAAAAAgn();
        }
    }

    private void HandleTargetReached()
    {
        // Unlocks input first, then takes cover of the current point's type and snaps the player
        // to that point's exact position and rotation, wherever the AI stopped.
        SetRunning(false);
        playerHallwayControl.TakeCover(CurrentMission.CurrentCoverPoint.type);
        isRunning = false;
        playerTransform.position = CurrentMission.CurrentCoverPoint.selfTransform.position;
        playerTransform.rotation = CurrentMission.CurrentCoverPoint.selfTransform.rotation;
    }

    private IEnumerator SnapToCoverRoutine()
    {
        // Waits one frame and then until the end of the next frame before snapping the player onto
        // the current cover point.
        yield return null;
        yield return new WaitForEndOfFrame();
        playerTransform.position = CurrentMission.CurrentCoverPoint.selfTransform.position;
        playerTransform.rotation = CurrentMission.CurrentCoverPoint.selfTransform.rotation;
        yield return null;
    }

    private void SetRunning(bool running)
    {
        isRunning = running;
        // While running, the touch pad, crosshair and attack button are all disabled; OnRunning
        // tells listeners about each change.
        touchPad.enabled = !running;
        crosshair.enabled = !running;
        UIGamePanel.I.AttackButton.Active(!running);
        if (OnRunning != null) OnRunning(running);
    }

    private void TryStartShooting()
    {
        // Does nothing while a shot is in progress or shooting is locked;
        // HandleShootingAnimationEnd clears isShooting.
        if (!isShooting && !shootingLocked)
        {
            isShooting = true;
        }
    }

    private void HandleShootingAnimationEnd()
    {
        isShooting = false;
    }
}
