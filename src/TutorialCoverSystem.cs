/*
 * Runs a scripted cover-shooting tutorial. When the player walks into this object's trigger, it
 * takes over control and sends the AI mover between the cover points of each configured line. The
 * player then picks and shoots that line's enemies through the touch pad and a held shoot button.
 * Control flows from OnTriggerEnter to FixedUpdate, which calls EnterCover once and then
 * CameraForward every fixed step; CameraForward dispatches either to aiming and firing
 * (CoverControl) or to moving between points (CoverPointMovement). The mover's WasReachedTarget
 * callback (GoCover) and the enemies' death callbacks (AfterDeath) advance the state, and
 * ExitCover hands control back once every line is cleared. The flags buttonAvaliable, shooting,
 * covered, nextLine and halfSpeedFlag decide which input is honoured at each stage, and the public
 * events report progress to the tutorial UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialCoverSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static TutorialCoverSystem I;

    [HideInInspector] public CoverPoint currentCoverPoint;

    /// <summary>
    /// Lines are played in array order; lineCount indexes the active line and i indexes the cover
    /// point within it.
    /// </summary>
    [SerializeField] public CoverLine[] combatLines;
    int i = 0;
    int lineCount = 0;
    public GameObject joystick;
    public GameObject lookTpad;
    public Camera TPCam;

    public CoverControlTouchPad tpad;
    public FreeLookCam cameraRig;

    CoverCombatMainCharController charController;
    ThirdPersonCharacter tpChar;

    public TargeterController targeter;

    Quaternion currentCoverRot;
    Vector3 currentCoverPos;

    Vector3 coverTargetLookPos;
    public GameObject player;
    public TutorialHandler handler;

    float t = 0;
    /// <summary>
    /// Set by the trigger; together with inCombat it makes FixedUpdate call EnterCover exactly
    /// once.
    /// </summary>
    bool goToCover = false;
    bool inCombat = false;
    /// <summary>
    /// Becomes true on the first enemy death and stays true; it unlocks free movement between cover
    /// points and later target picks.
    /// </summary>
    bool covered = false;
    /// <summary>
    /// True after CoverControl has aimed at least once, so later aiming steps track the enemy
    /// instead of the cover point; also blocks PlayerCanMove.
    /// </summary>
    bool goToCoverPoint = false;

    /// <summary>
    /// Set when the player first picks the required enemy; before that, only that enemy can be
    /// selected and the shoot/move branch of CameraForward is skipped.
    /// </summary>
    bool shooting = false;

    /// <summary>
    /// Set on the first forward move to another cover point in CoverPointMovement.
    /// </summary>
    bool nextLine = false;
    /// <summary>
    /// Once ExitCover starts, this stops CameraForward from reacting to any further input.
    /// </summary>
    bool halfSpeedFlag = false;

    Vector2 moveInput;

    /// <summary>
    /// True while the extra move hint is shown after one enemy of the line dies; while true, pad
    /// taps do not raycast for enemies.
    /// </summary>
    [Header("New shoot button")]
    private bool moveButtonAvaliable;
    public GameObject MoveToLeftShelvingTutor;
    public GameObject ShootButton;
    /// <summary>
    /// True while the mover is travelling to a cover point; CameraForward does nothing until
    /// GoCover clears it on arrival.
    /// </summary>
    private bool buttonAvaliable = true;

    private ImprovedAICharacterControl imp;

    GameObject targetEnemy;

    EventTrigger trigger;

    Transform playerTransform;
    public Text ButtonFireText;

    public event UnityAction OnCombatStart;
    public event UnityAction OnCombatEnd;
    public event UnityAction<bool> ClickChooseCop;
    public event UnityAction KillOneCop;
    public event UnityAction KillTwoCop;
    public event UnityAction PlayerBeginShoot;
    public event UnityAction<bool, bool> ClickButtonFire;
    public event UnityAction StartShootingTutor;
    public event UnityAction ReachSecondShelter;
    public event UnityAction<bool> HoldButtonFire;

    public bool OnTestKostili;

    /// <summary>
    /// Time at which a held press first counts as a hold; it is set 1.5 seconds after the press in
    /// PressedButton.
    /// </summary>
    private float _timeButtonFire = 0f;

    [HideInInspector] public bool pressed;
    /// <summary>
    /// Ensures HoldButtonFire fires only once per hold; cleared when the button is released.
    /// </summary>
    private bool _LeftRightFire;

    private void Awake()
    {
        // trigger is resolved here because OnEnable, which runs after Awake, immediately adds
        // entries to it.
        I = this;
        if (ShootButton)
        {
            trigger = ShootButton.GetComponent<EventTrigger>();
        }
        playerTransform = player.transform;

        imp = player.GetComponent<ImprovedAICharacterControl>();
        charController = player.GetComponent<CoverCombatMainCharController>();
        tpChar = player.GetComponent<ThirdPersonCharacter>();
    }

    void Start()
    {
        tpad.gameObject.SetActive(false);
        // Every arrival of the AI mover at a target is routed to GoCover until ExitCover
        // unsubscribes.
        imp.WasReachedTarget += GoCover;
        // Only the first line's enemies are hooked here; CheckNextLine hooks each following line.
        foreach (TutorialEnemyDude dude in combatLines[lineCount].lineEnemies)
        {
            dude.OnDeath += AfterDeath;
        }
    }

    private void OnEnable()
    {
        tpad.KostilForTutorial += TpadKostilForTutorial;
        handler.OnTargetTutComplete += ButtonFireKostil;
        OnCombatEnd += OnDisableButton;
        ButtonsOnTrigger();
        // The shoot button starts hidden and is shown only when the handler reports the targeting
        // step complete.
        OnDisableButton();
    }

    private void OnDisable()
    {
        tpad.KostilForTutorial -= TpadKostilForTutorial;
        handler.OnTargetTutComplete -= ButtonFireKostil;
        OnCombatEnd -= OnDisableButton;
        // Runs when ExitCover disables the component, removing the pointer entries added in
        // OnEnable.
        StopListenerButton();
    }

    void FixedUpdate()
    {
        if (goToCover && !inCombat)
        {
            EnterCover();
        }
        else if (inCombat)
        {
            if (t > 0)
            {
                t -= TimeManager.TimeFixedDeltaTime;
            }
            CameraForward();
        }
    }

    private void Update()
    {
        if (OnTestKostili)
        {
            if (pressed)
            {
                // Example: pressed at 10.0 s, so _timeButtonFire is 11.5; the hold event fires on
                // the first frame after 11.5 s while still pressed, then not again until release.
                if (_timeButtonFire < Time.time && !_LeftRightFire)
                {
                    _LeftRightFire = true;
                    if (HoldButtonFire != null)
                        HoldButtonFire.Invoke((targetEnemy != null));
                }
            }
            else
            {
                _LeftRightFire = false;
            }
        }
    }

    void TpadKostilForTutorial()//Костыли для тьюториала, когда игрок кликает по левой правой панели с кнопкаими(в CoverControlTouchPad)
    {
        // 0 is treated as a tap and 2 as the left-move arrow; the same codes are used in
        // CameraForward and CoverPointMovement.
        int result = tpad.GetSwipeOffsetByDirection(0.5f);
        if (result == 0 && !moveButtonAvaliable)
        {
            // Picks the enemy under the last touch point; RaycastEnemy may leave targetEnemy
            // unchanged or clear it.
            RaycastEnemy(tpad.PrevPoint);
            bool hasTarget = (targetEnemy != null);//включается ли кнопка стрельбы в тьюторе либо он уже включен
            ButtonFireText.enabled = hasTarget;
            if (OnTestKostili)
            {
                if (ClickChooseCop != null)
                    ClickChooseCop.Invoke(hasTarget);
            }
        }
        else if (result == 2 && moveButtonAvaliable && MoveToLeftShelvingTutor.activeSelf)//при нажатии на стрелочки хода влево
        {
            MoveToLeftShelvingTutor.SetActive(false);//выключаем доп кнопку хода
            moveButtonAvaliable = false;

            foreach (TutorialEnemyDude dude in combatLines[lineCount].lineEnemies)//убираем в цикле анимашку кнопки у тех кто ещё жив
            {
                if (!dude.IsDead())
                {
                    dude.selfTargeter.HideShoot(true);
                }
            }
        }
    }
    void EnterCover()//где вверху goToCover
    {
        // Called from FixedUpdate only while not in combat, and the guard below makes the setup
        // run once.
        if (StartShootingTutor != null) StartShootingTutor.Invoke();

        if (!inCombat)
        {
            tpad.gameObject.SetActive(true);
            targeter.combatCam = TPCam;
            inCombat = true;
            // Until an enemy is aimed at, the player turns toward the cover point itself.
            coverTargetLookPos = currentCoverPoint.transform.position;

            joystick.SetActive(false);
            lookTpad.SetActive(false);

            TutorialMissionController.Instance.EnableArrow(false);
            CheckPointArrow.Instance.Deactivate();
            if (OnCombatStart != null)
                OnCombatStart.Invoke();
        }
    }

    IEnumerator ExitCover()//конец тьютора с такими анимациями
    {
        // OnCombatEnd also hides the shoot button, because OnEnable subscribed OnDisableButton to
        // it.
        if (OnCombatEnd != null)
            OnCombatEnd.Invoke();
        halfSpeedFlag = true;
        // halfSpeedFlag has already frozen CameraForward, so nothing reacts to input during this
        // two-second wait.
        yield return new WaitForSeconds(2);
        if (inCombat)
        {
            charController.Unsheltered();
            tpad.gameObject.SetActive(false);
            FreeLookCam.I.LookAtDirection = TransEx.V3Left;
            FreeLookCam.I._SetState(CameraState.HANDLE);

            TPCam.enabled = true;
            TPCam.tag = "MainCamera";

            inCombat = false;
            goToCover = false;


            joystick.SetActive(true);
            lookTpad.SetActive(true);

            imp.WasReachedTarget -= GoCover;
            tpChar.Input.DisableRotation = false;
            CheckPointArrow.Instance.Active();
            PlayerController.I.TryInitTouches();
            // Disabling the component triggers OnDisable, which removes the event hooks and clears
            // the button triggers.
            this.enabled = false;
        }
    }
    void CoverControl()
    {
        // On the first call goToCoverPoint is still false, so the previous look target is kept for
        // one step before tracking the enemy.
        if (goToCoverPoint)
        {
            Vector3 targetPos = targetEnemy.GetComponent<TutorialEnemyDude>().targetPos.position;
            if (currentCoverPoint.type == CoverType.TALL_R)
            {
                // Example: right.x = 1 and targetPos (10, 0, 5) give a look point of (9.6, player
                // y, 4.6); TALL_L would give (10.4, y, 5.4).
                coverTargetLookPos = new Vector3(targetPos.x - playerTransform.right.x * 0.4f, playerTransform.position.y, targetPos.z - playerTransform.right.x * 0.4f);
            }
            else if (currentCoverPoint.type == CoverType.TALL_L)
            {
                coverTargetLookPos = new Vector3(targetPos.x + playerTransform.right.x * 0.4f, playerTransform.position.y, targetPos.z + playerTransform.right.x * 0.4f);
            }
            else if (currentCoverPoint.type == CoverType.TALL_B)
            {

            }
            else if (currentCoverPoint.type == CoverType.LOW)
            {
                coverTargetLookPos = new Vector3(targetPos.x, playerTransform.position.y, targetPos.z);
            }
            else
            {
                coverTargetLookPos = new Vector3(targetPos.x, playerTransform.position.y, targetPos.z);
            }
        }
        // Eases about a fixedDeltaTime*4 fraction toward the target rotation each step, twice the
        // rate used when idling in CameraForward.
        playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, Quaternion.LookRotation(coverTargetLookPos - playerTransform.position),
            Time.fixedDeltaTime * 4);
        // From now on, aiming follows the enemy's target point until CameraForward resets this
        // flag.
        goToCoverPoint = true;

        charController.Fire();
    }

    void CoverPointMovement()
    {
        charController.NoFire();
        // Moving forward stops at the last point of the line and moving back stops at index 0, so
        // i always stays within linePoints.
        if (tpad.GetSwipeOffsetByDirection(0.5f) == 2 && i < combatLines[lineCount].linePoints.Length - 1)
        {
            i++;
            // This pauses CameraForward until GoCover runs on arrival at the new point.
            buttonAvaliable = true;
            charController.NoCrouch();
            imp.SetTarget(combatLines[lineCount].linePoints[i].gameObject.transform);
            currentCoverPoint = combatLines[lineCount].linePoints[i];
            coverTargetLookPos = currentCoverPoint.transform.position;

            if (!nextLine)
            {
                nextLine = true;
                // Only the first forward move highlights the line's first enemy and reloads the
                // handler's button.
                combatLines[lineCount].lineEnemies[0].highlighted = true;
                handler.ReloadButton();
            }
        }
        else if (tpad.GetSwipeOffsetByDirection(0.5f) == 1 && i > 0)
        {
            i--;
            buttonAvaliable = true;
            charController.NoCrouch();
            imp.SetTarget(combatLines[lineCount].linePoints[i].gameObject.transform);
            currentCoverPoint = combatLines[lineCount].linePoints[i];
            coverTargetLookPos = currentCoverPoint.transform.position;
        }
    }

    void CameraForward()
    {
        // Runs only while the player is settled at a cover point (GoCover cleared buttonAvaliable)
        // and before ExitCover has started.
        if (!buttonAvaliable && !halfSpeedFlag)
        {
            if (charController.gun.currentAmmo > 0)
            {
                if (shooting)
                {
                    // A held shoot button with a target aims and fires. A swipe with no target
                    // after the first kill moves between points. Any of these inputs returns
                    // early, which skips the idle turn below.
                    if (tpad.GetSwipeOffsetByDirection(0.5f) == 1 || tpad.GetSwipeOffsetByDirection(0.5f) == 2 || pressed)
                    {
                        if (targetEnemy != null && pressed)
                        {
                            CoverControl();
                        }
                        else if (covered && (targetEnemy == null))
                        {
                            CoverPointMovement();
                        }
                        return;
                    }
                }
                goToCoverPoint = false;
                charController.NoFire();
                if (!goToCoverPoint)
                {
                    // A point one unit behind the cover's forward direction, so the player idles
                    // facing opposite to the cover point's forward.
                    coverTargetLookPos = currentCoverPoint.transform.position - currentCoverPoint.transform.forward;
                }
                playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, Quaternion.LookRotation(coverTargetLookPos - playerTransform.position),
                            Time.fixedDeltaTime * 2);
            }
            else
            {
                // With an empty magazine nothing else happens until the reload finishes; the check
                // avoids restarting a reload already in progress.
                if (!charController.IsReloading())
                {
                    charController.StartReload();
                }
            }
        }
    }

    void CheckNextLine()
    {
        lineCount++;
        // Running past the last line ends the tutorial instead of indexing outside combatLines.
        if (lineCount > combatLines.Length - 1)
        {
            charController.Unsheltered();
            StartCoroutine(ExitCover());
        }
        else
        {
            i = 0;
            currentCoverPoint = combatLines[lineCount].linePoints[0];
            // The player is unsheltered and sent to the first point of the new line; CameraForward
            // waits until GoCover runs on arrival.
            buttonAvaliable = true;
            charController.Unsheltered();
            imp.SetTarget(combatLines[lineCount].linePoints[i].gameObject.transform);
            coverTargetLookPos = currentCoverPoint.transform.position;
            foreach (TutorialEnemyDude dude in combatLines[lineCount].lineEnemies)
            {
                dude.OnDeath += AfterDeath;
            }
        }
    }

    [System.Serializable] public struct CoverLine
    {
        public CoverPoint[] linePoints;
        public TutorialEnemyDude[] lineEnemies;
        public float cameraPos;//не используется в тьюторе
        /// <summary>
        /// Field name as given; no shown code reads it.
        /// </summary>
        bool isComplete;
    }

    void GoCover()
    {
        // Fires on any arrival while the point index is 1, before the in-combat check.
        if (ReachSecondShelter != null && i == 1)
            ReachSecondShelter.Invoke();
        if (inCombat)
        {
            // Arrival re-enables CameraForward and locks character rotation so this class controls
            // facing.
            buttonAvaliable = false;
            tpChar.Input.DisableRotation = true;
            switch (currentCoverPoint.type)
            {
                case CoverType.TALL_R:
                    handler.shooting = false;
                    charController.CrouchR();
                    break;
                case CoverType.TALL_L:
                    charController.CrouchL();
                    break;
                case CoverType.TALL_B:
                    break;
                case CoverType.LOW:
                    break;
                default:
                    break;
            }
        }
    }

    void ButtonFireKostil()
    {
        if (ShootButton)
        {
            ShootButton.SetActive(true);
        }
        // Clears any press state left from before the button was shown.
        pressed = false;
    }

    void OnDisableButton()
    {
        if (ShootButton)
        {
            ShootButton.SetActive(false);
        }
    }

    void PressedButton(bool pressedForTest)
    {
        // pressed is read each frame by Update and each fixed step by CameraForward, so it acts as
        // a held-state flag.
        pressed = pressedForTest;
        if (OnTestKostili)
        {
            if (ClickButtonFire != null)
            {
                ClickButtonFire.Invoke(pressedForTest, (targetEnemy != null));
            }
            if (pressedForTest)
            {
                _timeButtonFire = Time.time + 1.5f;
            }
        }
    }

    void ButtonsOnTrigger()
    {
        EventTrigger.Entry btnDown = new EventTrigger.Entry();
        btnDown.eventID = EventTriggerType.PointerDown;
        btnDown.callback.RemoveAllListeners();
        // PointerDown and PointerUp map to pressed true and false, turning the button into a hold
        // control.
        btnDown.callback.AddListener((eventData) => { PressedButton(true); });

        EventTrigger.Entry btnUp = new EventTrigger.Entry();
        btnUp.eventID = EventTriggerType.PointerUp;
        btnUp.callback.RemoveAllListeners();
        btnUp.callback.AddListener((eventData) => { PressedButton(false); });

        trigger.triggers.Add(btnDown);
        trigger.triggers.Add(btnUp);
    }

    void StopListenerButton()
    {
        // Removes every entry on the trigger, including any that were not added by
        // ButtonsOnTrigger.
        trigger.triggers.Clear();
    }

    public bool InCombat()
    {
        return inCombat;
    }

    void RaycastEnemy(Vector2 position)
    {
        // Before the first kill, no enemy picks are made once shooting has started; after the
        // first forward move following a kill, picking is open again.
        if (!inCombat || (shooting && (!covered || !nextLine))) return;
        RaycastHit[] hits;
        hits = Physics.RaycastAll(TPCam.ScreenPointToRay(position), 1000f);

        float minRaycastEnemyDistance = Mathf.Infinity;
        TutorialEnemyDude raycastEnemy = null, hitEnemy;
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            var hitObject = hit.collider.gameObject;
            hitEnemy = hitObject.GetComponentInParent<TutorialEnemyDude>();
            // Keeps the closest hit that belongs to a living tutorial enemy and whose collider is
            // tagged Team1, whatever order RaycastAll returns.
            if (minRaycastEnemyDistance > hit.distance && hitEnemy != null && hitObject.CompareTag("Team1") && !hitEnemy.IsDead())
            {
                minRaycastEnemyDistance = hit.distance;
                raycastEnemy = hitEnemy;
            }
        }
        // A miss clears the current target, so a tap on empty space deselects.
        if (hits.Length == 0 || raycastEnemy == null)
        {
            targeter.target = targetEnemy = null;
            return;
        }
        if(!shooting)
        {
            // Until shooting starts, only the line's second enemy can be picked; picking it starts
            // the shoot-button animation and the shooting stage.
            if (raycastEnemy.gameObject == combatLines[lineCount].lineEnemies[1].gameObject)
            {
                ShootButton.GetComponent<AnimationsInCanvas>().enabled = true;
                shooting = true;
                handler.PlayerShooting();
                targetEnemy = raycastEnemy.gameObject;
                targeter.target = raycastEnemy.targetPos.gameObject;
                raycastEnemy.InCamera();
            }
        }
        else
        {
            targetEnemy = raycastEnemy.gameObject;
            targeter.target = raycastEnemy.targetPos.gameObject;
            raycastEnemy.InCamera();
        }
    }

    public bool PlayerCanMove()
    {
        return !goToCoverPoint;
    }

    void AfterDeath()
    {
        bool allDead = true;

        // Cleared before the checks so CameraForward does not keep aiming at the dead enemy.
        targetEnemy = null;

        if (!covered)
        {
            covered = true;
            handler.ButtonFire();
        }

        targeter.target = targetEnemy = null;
        tpad.Unlocker();
        foreach (TutorialEnemyDude dude in combatLines[lineCount].lineEnemies)
        {
            // Example: a line of two enemies with one dead yields false, which takes the else
            // branch and shows the move hint.
            allDead = allDead && dude.IsDead();
        }
        if (allDead)
        {
            MoveToLeftShelvingTutor.SetActive(false);
            ImageViewer.I.AfterDead();
            // Advancing to the next line also subscribes AfterDeath to that line's enemies.
            CheckNextLine();
            TutorialMissionController.Instance.EnableArrow(true);
            if (KillTwoCop != null)
                KillTwoCop.Invoke();
        }
        else
        {
            MoveToLeftShelvingTutor.SetActive(true);
            moveButtonAvaliable = true;
            // The shoot button stops animating and its text hides until a new enemy is picked
            // through the pad.
            ShootButton.GetComponent<AnimationsInCanvas>().enabled = false;
            ButtonFireText.enabled = false;
            if (KillOneCop != null)
                KillOneCop.Invoke();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // The current point is taken from index i before i is reset to 0, so this works only
            // if i is still 0 at this moment.
            currentCoverPoint = combatLines[lineCount].linePoints[i];
            goToCover = true;
            PlayerController.I.DisablingPlayer();
            imp.SetTarget(combatLines[lineCount].linePoints[i].gameObject.transform);
            i = 0;
            // Disabling the trigger collider prevents the tutorial from being entered a second
            // time.
            GetComponent<BoxCollider>().enabled = false;
        }
    }
}
