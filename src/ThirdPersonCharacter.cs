/*
 * Drives a physics character from request flags: Input holds per-state slots where callers write
 * 1, and the state handlers' ReadInput methods pick the lowest slot index with a positive value.
 * UpdateCharacter, which this class does not call itself, runs Input.Update, then UpdateMovement,
 * then Input.InitDefValues. UpdateMovement computes the rotation and ticks the ground state
 * machine, which switches between the move and fall handlers. ApplyAnimationMove turns DeltaMove
 * into a velocity, and FixedUpdate integrates that velocity into the rigidbody position. Update
 * runs timed speed and stand-up checks and raises the fall events whenever info.FallState changes.
 * Init runs from Start, so character and the state machines are unset before then.
 */
using System;
using UnityEngine;

public class ThirdPersonCharacter : MonoBehaviour
{
    /// <summary>
    /// One instance, info, is handed to every handler, so a handler that writes GroundState or
    /// FallState is seen by this component and by the other handlers.
    /// </summary>
    [Serializable]
    class StatesThirdCharacter
    {
        //Состояние анимации
        public CharacterMoveType TypeMove = CharacterMoveType.Linear;
        //текущее состояние
        public EnvironmentCharacterState EnvironmentState;
        public CharacterGroundState GroundState;
        public CharacterMoveState StateMove;
        public TypeLinearMove LinearMove;
        public CharacerAirState AirState;
        public CharacterFallState FallState;
    }
    public bool IsFallState
    {
        // True for every fall phase except None, GetUp included.
        get { return info.FallState != CharacterFallState.None; }
    }
    public CharacterMoveType MoveType
    {
        get { return info.TypeMove; }
    }

    public CharacterGroundState StateGround
    {
        get { return info.GroundState; }
    }

    public bool IsJump
    {
        get
        {
            return b_Jump;
        }
        set
        {
            b_Jump = value;
        }
    }

    public bool IsCrouch
    {
        get
        {
            return b_Crouch;
        }
        set
        {
            // Crouch changes only while grounded and only on a real change, so repeated sets are
            // ignored. The capsule swaps to the halves from InitCapsule: height 2 with centre
            // (0,1,0) becomes 1 with (0,0.5,0).
            if (m_IsGrounded && b_Crouch != value)
            {
                b_Crouch = value;
                character.CLD.height = value ? m_HalfCapsuleHeight : capsule_Height;
                character.CLD.center = value ? m_HalfCapsuleCenter : capsule_Center;
                //check state and change stand to crouck
                if (value)
                {
                    // Only a request: MoveStateHandler.ReadInput applies it on its next update, so
                    // info.StateMove changes there, not here.
                    Input.StateMove[(int)CharacterMoveState.Crouch] = 1;
                }
                else
                {
                    Input.StateMove[(int)CharacterMoveState.Stand] = 1;
                }
                // Guarded so the call is skipped for animator controllers that lack this
                // parameter.
                if (AnimatorExtensions.ContainsParam(character.Anim, AnimHashes.b_Crouch))
                    character.Anim.SetBool(AnimHashes.b_Crouch, value);
            }
        }
    }

    private const float k_Half = 0.5f;
    private const float o_1 = 0.1f;
    private CharacterInfo character;

    public InputThirdCharacter Input = new InputThirdCharacter();

    //Buttons
    private bool b_Jump;
    private bool b_Crouch;

    private StatesThirdCharacter info = new StatesThirdCharacter();

    [SerializeField]
    float m_turnSpeed = 15f;

    private bool m_Crouching;

    private float m_HalfCapsuleHeight;
    private float capsule_Height;

    private Vector3 m_HalfCapsuleCenter;
    private Vector3 capsule_Center;

    IState[] states;
    IState curMainState;

    CharacterGroundState prevGroundState;
    EnvironmentCharacterState prevEnvState;

    int dirtyAction = 0;


    CharacterFallState prevFall;

    #region c#
    /// <summary>
    /// Goes through Input.FallState instead of setting info directly, so the change lands when the
    /// ground machine and FallStateHandler read input. A request for the phase that is already
    /// current is dropped.
    /// </summary>
    public void SetFallState(CharacterFallState fallState)
    {
        if (info.FallState != fallState)
            Input.FallState[(int)fallState] = 1;
    }

    #endregion c#

    #region LoseLife

    /// <summary>
    /// Compares squared speed with 30, so any speed above about 5.48 units per second triggers
    /// FallBack; velocity (4,-4,0) gives 32 and trips it. The call goes through
    /// character.MoveControl.
    /// </summary>
    void CheckSpeedFall()
    {
        Vector3 velocity = character.RB.velocity;
        float f = (velocity.x * velocity.x + velocity.y * velocity.y + velocity.z * velocity.z);
        if (f > 30)
            character.MoveControl.SetFallState(CharacterFallState.FallBack);
    }

    public bool CheckSpeed = true;
    #endregion LoseLife


    /// <summary>
    /// Half extents for Physics.CheckBox; the gizmo draws exten*2 because DrawWireCube takes the
    /// full size.
    /// </summary>
    Vector3 exten = new Vector3(0.2f, 0.5f, 0.5f);
    private void OnDrawGizmos()
    {

        // Draws only while the last stand-up probe found something blocking.
        if (CantStandUp)
        {
            if (checkBoxTarget == null)
                checkBoxTarget = character.Anim.GetBoneTransform(HumanBodyBones.Hips);
            Gizmos.DrawWireCube(checkBoxTarget == null ? character.TF.position : checkBoxTarget.position, exten * 2);
        }
    }

    private void ReadAnimatorStates(Animator animator, int stateHash, int layer = 0)
	{
		AnimatorStateInfo current = animator.GetCurrentAnimatorStateInfo(layer);
		AnimatorStateInfo next = animator.GetNextAnimatorStateInfo(layer);
	}

	private void ReadAnimatorStates(Animator animator, int[] stateHashes, int layer = 0)
	{
		AnimatorStateInfo current = animator.GetCurrentAnimatorStateInfo(layer);
		AnimatorStateInfo next = animator.GetNextAnimatorStateInfo(layer);
	}

	/// <summary>
	/// Returns true as soon as any listed hash differs from the current state's hash, or from the
	/// next state's hash when that is non-zero. A next hash of 0 means no transition is in
	/// progress, so it is skipped.
	/// </summary>
	private bool IsOutsideStates(AnimatorStateInfo currentState, AnimatorStateInfo nextState, int[] stateHashes, int layer = 0)
	{

		int shClipA = currentState.shortNameHash;
		int shClipB = nextState.shortNameHash;
		bool b = false;
		for (int i = 0; i < stateHashes.Length; i++)
		{
			if (shClipA != stateHashes[i] ||
				(shClipB != 0 && shClipB != stateHashes[i]))
			{
				b = true;
				break;
			}
		}
		return b;

	}

    MasterTimer mt = new MasterTimer(1, 1, 1);
    private void Update()
    {
        // The checks below run only on the calls where mt.UpdateAndCheckEnd returns true.
        if (mt.UpdateAndCheckEnd())
        {
            if (CheckSpeed)
                CheckSpeedFall();
        
            // Only FallBack with AutoGetUp probes for headroom: a box one unit above the hips
            // bone, or above the transform if there is none, rotated with the character. It tests
            // layers 29 and 30 and ignores triggers.
            if (info.FallState == CharacterFallState.FallBack && Input.AutoGetUp)
            {
                if (checkBoxTarget == null)
                    checkBoxTarget = character.Anim.GetBoneTransform(HumanBodyBones.Hips);
                Vector3 pos = checkBoxTarget == null ? character.TF.position : checkBoxTarget.position;
                pos.y += 1;
                CantStandUp = Physics.CheckBox(pos, exten, character.TF.rotation
                    , (1 << 29) | (1 << 30), QueryTriggerInteraction.Ignore);
                if (!CantStandUp)
                {
                    SetFallState(CharacterFallState.GetUp);
                }
                else
                {

                    // While blocked, each check deals 10 damage. Only the player's target still
                    // gets up if it survives the damage; other characters stay down.
                    character.LifeControl.SetDamage(10, true, character.GO, null);
                    if (this.character == PlayerController.I.PlayerTarget && character.LifeControl.isLived)
                        SetFallState(CharacterFallState.GetUp);
                }
            }
            // Called only inside the timed branch, after that period's checks.
            mt.AAANNNNAME_NO_TIMERSSSSS();
        }
        // Edge detection: each event fires once per FallState change. Rotation is locked for every
        // fall phase and unlocked only when the state returns to None.
        if (prevFall != info.FallState)
        {
            prevFall = info.FallState;
            Input.DisableRotation = true;
            switch (info.FallState)
            {
                case CharacterFallState.GetUp:
                    if (BeginGetUp != null)
                        BeginGetUp();
                    break;
                case CharacterFallState.None:
                    Input.DisableRotation = false;
                    if (WasGetUp != null)
                        WasGetUp();
                    break;
                case CharacterFallState.Fall:
                case CharacterFallState.FallBack:
                    if (WasFall != null)
                        WasFall();
                    break;
            }
        }
    }
    public event Action BeginGetUp;
    public event Action WasFall;
    public event Action WasGetUp;

    private void OnAnimExit(int eventAnimator)
    {
        CharacterEventAnimator type = (CharacterEventAnimator)eventAnimator;
    }

    private void OnAnimStart(int eventAnimator)
    {
        CharacterEventAnimator type = (CharacterEventAnimator)eventAnimator;
    }

    /// <summary>
    /// Subscribed to AW.AnimEnd in InitAnimator. The end of a fall clip requests GetUp only for the
    /// player's target, with AutoGetUp on. The end of GetUp requests None, which makes the ground
    /// machine switch back to Move, and FallStateHandler.Exit then clears FallState. VehicleGetOut
    /// restarts the current main state so its start animation plays again.
    /// </summary>
    public void OnAnimEnd(int eventAnimator)
    {
        CharacterEventAnimator type = (CharacterEventAnimator)eventAnimator;
        switch (type)
        {
            case CharacterEventAnimator.FallState:
                {
                    if (Input.AutoGetUp)
                        if (character == PlayerController.I.PlayerTarget)
                            SetFallState(CharacterFallState.GetUp);
                }
                break;
            case CharacterEventAnimator.GetUp:
                {
                    ResetFallState();
                }
                break;
            case CharacterEventAnimator.VehicleGetOut:
                {
                    if (curMainState != null)
                        curMainState.Start();
                }
                break;
        }
    }

    /// <summary>
    /// m_IsGrounded is set before IsCrouch = false because the setter ignores changes unless
    /// grounded. The fall reset is only a request, while LinearMove and StateMove are written
    /// straight into info.
    /// </summary>
    public void ResetCharacter()
    {
        Input.MoveDir.x = Input.MoveDir.y = Input.MoveDir.z = 0;
        m_IsGrounded = true;
        IsCrouch = false;
        Input.AutoGetUp = true;
        Input.DisableRotation = false;
        ResetFallState();
        info.LinearMove = TypeLinearMove.Walk;
        info.StateMove = CharacterMoveState.Stand;
    }

    /// <summary>
    /// Velocity is DeltaMove divided by the frame time: 0.05 over 0.02 s gives 2.5 per second.
    /// Near-zero time gives zero velocity, so there is no huge division result. CurPos advances
    /// only in x and z, but velocity also takes y.
    /// </summary>
    public void ApplyAnimationMove()
    {
        float tm = TimeManager.TimeDeltaTime;
        Input.CurPos.x += Input.DeltaMove.x;
        Input.CurPos.z += Input.DeltaMove.z;
        if (tm > 0.00001f)
        {
            Input.VelocityMove.x = Input.DeltaMove.x / tm;
            Input.VelocityMove.y = Input.DeltaMove.y / tm;
            Input.VelocityMove.z = Input.DeltaMove.z / tm;
        }
        else
            Input.VelocityMove = TransEx.V3Zero;
        character.TF.rotation = Input.CurRotate;
    }

    private void FixedUpdate()
    {

        // No movement while TUTOR_ZED is set and the body is kinematic, or while seated in a
        // vehicle.
        if (TUTOR_ZED && character.RB.isKinematic)
            return;
        if (character.GetCarControl !=null && character.GetCarControl.Mode == GetVehicleMode.Seat)
            return;
        float tm = TimeManager.TimeFixedDeltaTime;
        // CurPos restarts from the rigidbody position, so the x/z additions from
        // ApplyAnimationMove are replaced here. The new position comes from VelocityMove times the
        // fixed step.
        Input.CurPos = character.RB.position;
        Input.CurPos.x += Input.VelocityMove.x * tm;
        Input.CurPos.y += Input.VelocityMove.y * tm;
        Input.CurPos.z += Input.VelocityMove.z * tm;
        character.RB.MovePosition(Input.CurPos);
    }
    public bool TUTOR_ZED;

    public void UpdateCharacter()
    {
        // The order matters: requests must be read by UpdateMovement before InitDefValues runs.
        Input.Update(character.Anim, character.RB, character.TF);
        UpdateMovement();
        Input.InitDefValues();
    }

    private void ResetFallState()
    {
        // A request, not a direct write; FallStateHandler.Exit is what sets info.FallState to
        // None.
        Input.FallState[(int)CharacterFallState.None] = 1;
    }

    private void UpdateMovement()
    {
        // Converts MoveDir to local space. A zero MoveDir stays zero, because Unity's normalized
        // returns zero for very small vectors.
        Input.RelativeMoveDir = character.TF.InverseTransformDirection(Input.MoveDir).normalized;

        UpdateEnvironmentState();

        float sqrM = Input.RotDir.x * Input.RotDir.x + Input.RotDir.z * Input.RotDir.z;
        // Rotation changes only when the horizontal RotDir has squared length above 1e-5 and
        // rotation isn't disabled. Otherwise both the target and the current rotation snap to the
        // transform's rotation.
        if (sqrM > 0.00001f && !Input.DisableRotation)
        {
            Input.RotDir.y = 0;
            // With UseRotDir off, the TargetRotate set elsewhere is kept.
            if (Input.UseRotDir)
            {
                Input.TargetRotate = Quaternion.LookRotation(Input.RotDir, TransEx.V3Up);
            }
            // The lerp factor is deltaTime times m_turnSpeed: 0.02*15 moves 0.3 of the way each
            // frame. The result is applied to the transform in ApplyAnimationMove.
            Input.CurRotate = Input.SmoothRot ? Quaternion.Lerp(character.TF.rotation, Input.TargetRotate, TimeManager.TimeDeltaTime * m_turnSpeed) : Input.TargetRotate;
        }
        else
            Input.TargetRotate = Input.CurRotate = character.TF.rotation;
        if (Input.MatchTarget)
        {
            // DeltaRot is applied on top of whichever rotation was picked above.
            Input.CurRotate *= Input.DeltaRot;
        }

    }
    bool m_IsGrounded = true;

    /// <summary>
    /// The environment is always set to Ground, with the air state None. The main state is exited
    /// and restarted when it differs from prevEnvState, and the current main state is updated every
    /// call.
    /// </summary>
    void UpdateEnvironmentState()
    {
        int groundFlag = 1;
        int fallFlag = 0;
        groundFlag *= (1 - fallFlag);
        int envireType = (CountEnums.CountEnvironmentStates - (groundFlag + fallFlag));
        info.EnvironmentState = EnvironmentCharacterState.Ground;
        info.AirState = CharacerAirState.None;
        if (prevEnvState != info.EnvironmentState)
        {
            curMainState.Exit();
            curMainState = states[(int)info.EnvironmentState];
            curMainState.Start();
        }
        curMainState.Update();
    }

    /// <summary>
    /// Must run before IsCrouch is set, because the crouch swap reads these stored full and half
    /// values.
    /// </summary>
    private void InitCapsule()
    {
        capsule_Height = character.CLD.height;
        m_HalfCapsuleHeight = capsule_Height * k_Half;
        m_HalfCapsuleCenter = character.CLD.center * k_Half;
        capsule_Center = character.CLD.center;
    }

    void Init()
    {
        // character comes first because every later step reads it; the states come last because
        // they take character.Anim.
        character = GetComponent<CharacterInfo>();
        InitRigidbody();
        InitAnimator();
        InitStates();
    }

    private void InitRigidbody()
    {
        // All rotation axes are frozen so physics can't tip the body; rotation comes only from
        // ApplyAnimationMove.
        character.RB.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX;
        InitCapsule();
    }

    private void InitAnimator()
    {
        // Root motion is off, so the Animator does not move the transform; movement goes through
        // VelocityMove and FixedUpdate.
        character.Anim.applyRootMotion = false;
        if (character.AW != null)
        {
            character.AW.AnimEnd += OnAnimEnd;
            character.AW.AnimStart += OnAnimStart;
            character.AW.AnimExit += OnAnimExit;
        }
    }

    private void InitStates()
    {
        // Sized by the environment state count, but only slot 0 is filled. UpdateEnvironmentState
        // looks it up by (int)EnvironmentCharacterState.Ground.
        states = new IState[CountEnums.CountEnvironmentStates];
        states[0] = new GroundStateMachine(info, Input, character.Anim);
        curMainState = states[0];
        curMainState.Start();
    }

    #region interface

    /// <summary>
    /// Handlers hold references to the same info and Input objects, so writes are shared. Finish is
    /// always false.
    /// </summary>
    class StateHandlerBase
    {
        protected StatesThirdCharacter info;
        protected InputThirdCharacter input;
        protected Animator animator;

        public StateHandlerBase(StatesThirdCharacter info, InputThirdCharacter input, Animator anim)
        {
            this.info = info;
            this.input = input;
            animator = anim;
        }
        public bool Finish
        {
            get
            {
                return false;
            }
        }
    }
    private void Start()
    {
        Init();
    }

    #endregion interface



    class MoveStateHandler : StateHandlerBase, IState
    {
        public MoveStateHandler(StatesThirdCharacter info, InputThirdCharacter input, Animator anim)
            : base(info, input, anim)
        {
        }

        private void PlayMoveAnimation()
        {
            if (animator.isActiveAndEnabled)
            {
                // Crossfades over 0.25 s on layer 0 to the clip at MoveStates[StateMove,
                // TypeMove]. Skipped while the animator is inactive.
                animator.CrossFadeInFixedTime(AnimHashes.MoveStates[(int)info.StateMove, (int)info.TypeMove], 0.25f, 0);
            }
        }

        public void Exit()
        {
            if (animator.isActiveAndEnabled)
            {
                // A damped SetFloat moves X and Z only part way toward 0 on each call.
                animator.SetFloat(AnimHashes.Z, 0, input.DampAnim, TimeManager.TimeDeltaTime);
                animator.SetFloat(AnimHashes.X, 0, input.DampAnim, TimeManager.TimeDeltaTime);
            }
        }

        public void Start()
        {
            PlayMoveAnimation();
        }

        /// <summary>
        /// The lowest positive slot wins, and if no slot is positive the current value is kept. The
        /// animation replays only when the state or type actually changes.
        /// </summary>
        private void ReadInput()
        {
            CharacterMoveState newStateMove = info.StateMove;
            CharacterMoveType newTypeMove = info.TypeMove;
            for (int i = 0; i < input.StateMove.Length; i++)
            {
                if (input.StateMove[i] > 0)
                {
                    newStateMove = (CharacterMoveState)i;
                    break;
                }
            }
            for (int i = 0; i < input.TypeMove.Length; i++)
            {
                if (input.TypeMove[i] > 0)
                {
                    newTypeMove = (CharacterMoveType)i;
                    break;
                }
            }
            if (newStateMove != info.StateMove || newTypeMove != info.TypeMove)
            {
                info.StateMove = newStateMove;
                info.TypeMove = newTypeMove;
                PlayMoveAnimation();
            }
        }

        public void Update()
        {
            ReadInput();
            float al_speed = CommonCharacterInfo.Speed[(int)info.LinearMove];
            // TypeMove is tested as bit flags. Linear alone with speed 2 gives Z=2, X=0. Free2D
            // alone with local direction (0.6,0,0.8) gives Z=1.6, X=1.2. With both flags set,
            // Z=(1+z)*speed.
            int is_LinearFlag = (info.TypeMove & CharacterMoveType.Linear) != 0 ? 1 : 0;
            int is_2dFlag = (info.TypeMove & CharacterMoveType.Free2D) != 0 ? 1 : 0;
            animator.SetFloat(AnimHashes.Z, (is_LinearFlag + input.RelativeMoveDir.z * is_2dFlag) * al_speed, input.DampAnim, TimeManager.TimeDeltaTime);
            animator.SetFloat(AnimHashes.X, input.RelativeMoveDir.x * is_2dFlag * al_speed, input.DampAnim, TimeManager.TimeDeltaTime);
        }
    }

    class GroundStateMachine : StateHandlerBase, IState
    {
        IState[] handlers;
        IState currentHandler;

        public GroundStateMachine(StatesThirdCharacter info, InputThirdCharacter input, Animator anim)
            : base(info, input, anim)
        {
            // One handler per ground state. The None and Jump handlers do nothing on start; Fight
            // crossfades to FightStates[0].
            handlers = new IState[CountEnums.CountCharacterGroundStates];
            handlers[(int)CharacterGroundState.None] = new ActionStateHandler(() => { });
            handlers[(int)CharacterGroundState.Fall] = new FallStateHandler(info, input, anim);
            handlers[(int)CharacterGroundState.Move] = new MoveStateHandler(info, input, anim);
            handlers[(int)CharacterGroundState.Jump] = new ActionStateHandler(() => { });
            handlers[(int)CharacterGroundState.Fight] = new ActionStateHandler(() =>
            {
                animator.CrossFadeInFixedTime(AnimHashes.FightStates[0], 0.25f, 0);
            });
        }

        /// <summary>
        /// Exits the old handler and then starts the one for the current info.GroundState.
        /// </summary>
        private void ChangeHandler()
        {
            if (currentHandler != null)
                currentHandler.Exit();
            currentHandler = handlers[(int)info.GroundState];
            currentHandler.Start();
        }

        public void Exit()
        {
            if (currentHandler != null)
                currentHandler.Exit();
            // Resetting to None means the next Start runs the None handler until ReadInput picks a
            // state.
            info.GroundState = CharacterGroundState.None;
        }

        public void Start()
        {
            ChangeHandler();
        }

        private void ReadInput()
        {
            CharacterGroundState new_GroupType = info.GroundState;
            CharacterFallState newFall = info.FallState;
            // Any positive slot other than None selects Fall, and otherwise the state is Move, so
            // Jump and Fight are never chosen here. The fall phase itself is written by
            // FallStateHandler, not here.
            for (int i = 0; i < input.FallState.Length; i++)
            {
                if (input.FallState[i] > 0)
                {
                    newFall = (CharacterFallState)i;
                    break;
                }
            }
            // LinearMove is copied from input on every update.
            info.LinearMove = (TypeLinearMove)input.LinearMove;
            if (newFall != CharacterFallState.None)
                new_GroupType = CharacterGroundState.Fall;
            else
                new_GroupType = CharacterGroundState.Move;
            if (info.GroundState != new_GroupType)
            {
                info.GroundState = new_GroupType;
                ChangeHandler();
            }

        }


        public void Update()
        {
            ReadInput();
            currentHandler.Update();
        }
    }

    class FallStateHandler : StateHandlerBase, IState
    {
        float savedLayerWeight;

        public FallStateHandler(StatesThirdCharacter info, InputThirdCharacter input, Animator anim)
            : base(info, input, anim)
        {
        }

        private void PlayFallAnimation()
        {
            if (info.FallState != CharacterFallState.None)
            {
                animator.CrossFadeInFixedTime(AnimHashes.FallStates[(int)info.FallState], 0.25f, 0);
            }
        }

        /// <summary>
        /// Clears FallState, restores the layer-1 weight saved in Start, and resets the
        /// CharacterCombat layer if that component exists.
        /// </summary>
        public void Exit()
        {
            info.FallState = CharacterFallState.None;
            animator.SetLayerWeight(1, savedLayerWeight);
            var fightComp = animator.GetComponent<CharacterCombat>();
            if (fightComp != null)
                fightComp.ResetLayer();
        }

        public void Start()
        {
            // Start and Exit work as a pair: layer 1 is zeroed here so it doesn't blend over the
            // fall clips.
            savedLayerWeight = animator.GetLayerWeight(1);
            animator.SetLayerWeight(1, 0);
            PlayFallAnimation();
        }

        private void ReadInput()
        {
            CharacterFallState newFall = info.FallState;
            for (int i = 0; i < input.FallState.Length; i++)
            {
                if (input.FallState[i] > 0)
                {
                    newFall = (CharacterFallState)i;
                    break;
                }
            }
            if (newFall != info.FallState)
            {
                info.FallState = newFall;
                PlayFallAnimation();
            }
        }

        /// <summary>
        /// Compares the current and next layer-0 short hashes with every FallStates entry except
        /// None. The fall clip replays only if no entry mismatches.
        /// </summary>
        public void Update()
        {
            ReadInput();
            var c = animator.GetCurrentAnimatorStateInfo(0);
            var n = animator.GetNextAnimatorStateInfo(0);
            int shClip = c.shortNameHash;
            int shClip2 = n.shortNameHash;
            bool ok = false;
            for (int i = 0; i < AnimHashes.FallStates.Length; i++)
            {
                if (i == (int)CharacterFallState.None)
                    continue;
                if (shClip != AnimHashes.FallStates[i] ||
                    (shClip2 != 0 && shClip2 != AnimHashes.FallStates[i]))
                {
                    ok = true;
                    break;
                }
            }
            if (!ok)
                PlayFallAnimation();
        }
    }

    /// <summary>
    /// The last headroom probe result, shared by Update and OnDrawGizmos.
    /// </summary>
    bool CantStandUp;
    /// <summary>
    /// Runs its delegate on Start only; Exit and Update do nothing.
    /// </summary>
    class ActionStateHandler : IState
    {
        Action onStart;

        public ActionStateHandler(Action actStart)
        {
            onStart = actStart;
        }

        public bool Finish
        {
            get
            {
                return false;
            }
        }

        public void Exit()
        {
        }

        public void Start()
        {
            if (onStart != null)
                onStart();
        }

        public void Update()
        {
        }
    }
    Vector3 _pos;
    /// <summary>
    /// The hips bone, fetched lazily. It stays null without a humanoid hips bone, and callers then
    /// fall back to the transform position.
    /// </summary>
    Transform checkBoxTarget;
}
