/*
 * Drives a three-level camera rig. The root follows GetTarget's position and turns by yaw, the
 * first child pivot takes the tilt, and the child Camera holds the distance offset. Each
 * LateUpdate picks the root rotation according to CurrentState, from touch pad drag, target
 * heading, vehicle direction or a fixed look direction. _SetState switches the touch pad mode to
 * match the state. Other methods reposition the pivot and camera for handheld, car or menu
 * framing, and a shake timer jitters the camera's local position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public class FreeLookCam : MonoBehaviour, ICameraManageable
{

    /// <summary>
    /// Holds the instance whose Awake ran last.
    /// </summary>
    public static FreeLookCam I;
    public Vector3 pivotPos = new Vector3(0f, 1.5f, 0);
    public Vector3 camPos = new Vector3(0f, 0f, -6.0f);
    public Vector3 pivotRot = new Vector3(15, 0, 0);
    public Vector3 pivotRotToCar = new Vector3(0, 2f, 0);
    public bool UseRotation = true;
    public bool UseX = false;
    public bool Smooth = true;
    public CameraState PrevState = CameraState.HANDLE;
    public CameraState CurrentState = CameraState.HANDLE;

    private Quaternion pivotQua;

    /// <summary>
    /// This value is multiplied by the frame delta to give the per-frame lerp factor, so 0.1 ×
    /// 0.016 gives 0.0016. A product above 1 snaps the rotation instead.
    /// </summary>
    [SerializeField] private float m_TurnSmoothing = 0.1f;
    [SerializeField] private float m_TiltMax = 60f;
    /// <summary>
    /// The tilt clamp uses -m_TiltMin as its lower bound, so the defaults give a pitch range of 15
    /// to 60 degrees.
    /// </summary>
    [SerializeField] private float m_TiltMin = -15f;
    [Range(0.0f, 180)]
    [SerializeField] private float m_TurnSpeed = 45;
    public float TurnSpeed
    {
        get
        {
            return m_TurnSpeed;
        }
        set
        {
            m_TurnSpeed = value;
        }
    }
    public bool Smoothly
    {
        get
        {
            return Smooth;
        }
        set
        {
            Smooth = value;
        }
    }

    [HideInInspector] public Transform thisTrans;
    [HideInInspector] public Vector3 LookAtDirection;
    [SerializeField] private TouchPad TPad;

    private Transform pivotTrans;
    [HideInInspector] public Transform camTrans;

    /// <summary>
    /// These angles accumulate the wanted pivot and root rotations across frames, and LateUpdate
    /// builds its target quaternions from them.
    /// </summary>
    private Vector3 new_PivotEulers;
    private Vector3 new_ThisEulers;
    /// <summary>
    /// The resting local camera position. LateUpdate writes it back every frame unless a shake is
    /// running.
    /// </summary>
    private Vector3 currentCamPos;
    private Vector3 camOriginalPos;

    private Quaternion old_qua;

    [HideInInspector] public Camera cam;

    private float shakeDuration = 0f;
    private float shakeAmount = 0.2f;

    [SerializeField] private ProtectCameraFromWallClip protect;
    private Transform overrideTarget;

    /// <summary>
    /// The rotation to aim the camera at.
    /// </summary>
    private Quaternion m_TargetRot;
    private Quaternion m_PivotTargetRot;

    public Camera Get
    {
        get
        {
            return cam;
        }
    }

    private void Awake()
    {
        I = this;
        pivotQua = Quaternion.Euler(this.pivotRot);
        thisTrans = base.transform;
        // The rig expects the pivot as child 0 and a Camera somewhere below it, inactive ones
        // included.
        pivotTrans = this.thisTrans.GetChild(0);
        new_ThisEulers = thisTrans.localEulerAngles;
        cam = base.GetComponentInChildren<Camera>(true);
        camTrans = this.cam.transform;
        camOriginalPos = this.camTrans.localPosition;
        currentCamPos = camOriginalPos;
        // Start from a state whose exit does nothing, so the configured state is fully applied.
        var startState = this.CurrentState;
        var startPrev = this.PrevState;
        // _SetState returns early when the state is unchanged, so CurrentState is briefly set to a
        // different value. For example, a configured HANDLE becomes LOCK, and then
        // _SetState(HANDLE) runs the full HANDLE setup.
        this.CurrentState = startState == CameraState.LOCK ? CameraState.AUTO : CameraState.LOCK;
        _SetState(startState);
        // _SetState overwrote PrevState with the temporary state, so the configured value is
        // restored here.
        this.PrevState = startPrev;
    }

    private void OnEnable()
    {
        // The current pivot angles are read before the rotation is reset, so the tilt accumulator
        // keeps its previous value.
        new_PivotEulers = pivotTrans.localEulerAngles;
        this.pivotTrans.localRotation = this.pivotQua;
    }
    /// <summary>
    /// The first switch undoes the old state, and only FixedDirection re-enables the pad there. The
    /// second switch sets the pad mode for the new state. The final Active call then enables the
    /// pad for every state except FixedDirection.
    /// </summary>
    public void _SetState(CameraState state)
    {
        if (CurrentState == state)
            return;
        switch (CurrentState)
        {

            case CameraState.HANDLE:
                break;
            case CameraState.AUTO_CAR:
                break;
            case CameraState.FixedDirection:
                this.TPad.Active(true);
                break;
            case CameraState.FixedDirection_HANDLE:
                break;
        }

        switch (state)
        {
            case CameraState.HANDLE:
                this.TPad.AlternateState(0);
                _HANDLE();
                break;
            case CameraState.FixedDirection_HANDLE:
                this.TPad.AlternateState(1);
                break;
            case CameraState.AUTO_CAR:
                this.TPad.AlternateState(1);
                break;
            case CameraState.FixedDirection:
                this.TPad.Active(false);
                break;
        }
        this.TPad.Active(!(state == CameraState.FixedDirection));
        this.PrevState = CurrentState;
        this.CurrentState = state;
    }

    public void _LockCamInCarTurn(Vector3 size)
    {
        // Sizes the framing to the car. For size.z = 4 the camera sits at z = -7.2 and the
        // wall-clip closest distance becomes 3.3. The pivot's final position is pivotRotToCar, and
        // its tilt becomes the lowest clamp value.
        this.pivotTrans.localPosition = new Vector3(0f, size.y - 0.5f, 0f);
        this.currentCamPos = new Vector3(0f, 0f, (-5.2f) - size.z * 0.5f);
        camTrans.localPosition = this.currentCamPos;
        new_PivotEulers.x = -this.m_TiltMin;
        this.pivotTrans.localEulerAngles = new_PivotEulers;
        this.pivotTrans.localPosition = this.pivotRotToCar;
        this.camTrans.localRotation = Quaternion.identity;
        _ProtectCamPosition(size.z * 0.5f, somestuff: true);
    }

    [ContextMenu("LookAtForwardTarget")]
    public void LookAtForwardTarget()
    {
        Quaternion lookAtForward;
        // Only the target's heading is kept. The new yaw in new_ThisEulers is picked up by
        // LateUpdate in the states that rotate from it, and when time is stopped the rotation is
        // set at once.
        lookAtForward = Quaternion.LookRotation(GetTarget().forward);
        new_ThisEulers = lookAtForward.eulerAngles;
        new_ThisEulers.x = 0;
        new_ThisEulers.z = 0;
        this.m_TargetRot = Quaternion.Euler(new_ThisEulers);
        if (TimeManager.TimeScaleTime <= 0)
            thisTrans.rotation = m_TargetRot;
    }

    public void _MenuMoveCam(Transform look, Transform target)
    {
        // Moves to a distant menu framing: the pivot is offset 30 on x and z at the look object's
        // height, the camera is pulled back 56, and wall-clip protection is turned off.
        this.pivotTrans.localPosition = new Vector3(30, look.position.y, 30);
        this.currentCamPos = new Vector3(0f, 0f, -56f);
        camTrans.localPosition = this.currentCamPos;
        this.camTrans.LookAt(target);
        this.pivotTrans.localRotation = this.pivotQua;
        this._ProtectCamPosition(0, false);
    }

    /// <summary>
    /// Does nothing without a protect component. It changes enabled only when it differs, and when
    /// enabling it lowers the rotation point and sets the closest distance to 1.3 plus additional.
    /// </summary>
    private void _ProtectCamPosition(float additional = 0f, bool somestuff = true)
    {
        if (this.protect != null)
        {
            if (this.protect.enabled != somestuff)
                this.protect.enabled = somestuff;
            if (somestuff == true)
            {
                this.protect.LowerRotationPointCam();
                this.protect.closestDistance = 1.3f + additional;
            }
        }
    }

    public void _HANDLE()
    {
        this.camTrans.localRotation = Quaternion.identity;
        // The yaw accumulator takes the current heading so that entering HANDLE does not swing the
        // camera.
        new_ThisEulers.y = this.thisTrans.eulerAngles.y;
        this.camTrans.localPosition = camOriginalPos;
        this.pivotTrans.localPosition = this.pivotPos;
        this.currentCamPos = camOriginalPos;
        this.pivotTrans.localRotation = this.pivotQua;
        this._ProtectCamPosition(0, true);
    }

    public void MakeOverrideTarget(Transform target)
    {
        // A null argument stores the player object as it is now, so the override then stays on
        // that object even if the controlled object changes later.
        this.overrideTarget = target == null ? Player.CurrentObjectPlayerControl : target;
    }
    public Transform GetTarget()
    {
        // With no override, the camera follows whatever object the player currently controls.
        return this.overrideTarget == null ? Player.CurrentObjectPlayerControl : this.overrideTarget;
    }
    public void SetLookAt(Transform lookTarget)
    {
        if (lookTarget == null)
            return;
        Quaternion lookAtForward;
        // new_ThisEulers keeps only the yaw, while m_TargetRot keeps the full look rotation
        // including pitch.
        lookAtForward = Quaternion.LookRotation(lookTarget.position - this.camTrans.position);
        new_ThisEulers = lookAtForward.eulerAngles;
        new_ThisEulers.x = 0;
        new_ThisEulers.z = 0;
        this.m_TargetRot = lookAtForward;
    }

    private void LateUpdate()
    {
        var delta = TimeManager.TimeDeltaTime;

        var followTarget = GetTarget();
        // The rig snaps to the target's position every frame, and only rotation is smoothed.
        this.thisTrans.position = followTarget.position;
        var point = this.TPad.PublicMotionPoint;
        old_qua = thisTrans.rotation;
        float followAngle;
        var tss = this.m_TurnSmoothing * delta;
        switch (this.CurrentState)
        {
            case CameraState.AUTO:
                Quaternion ro = followTarget.rotation;
                // With smoothing off, or with a lerp factor above 1, the rotation snaps. Otherwise
                // it eases from last frame's rotation.
                this.thisTrans.rotation = Smooth ? tss > 1 ? ro : Quaternion.Lerp(old_qua, ro, tss) : ro;
                new_ThisEulers = ro.eulerAngles;
                break;
            case CameraState.HANDLE:
                new_ThisEulers.y += point.x * this.m_TurnSpeed;
                // Wraps the yaw back into 0 to 360, so 359 + 2 gives 361 and then 1. Only one wrap
                // happens per frame.
                if (new_ThisEulers.y > 360)
                    new_ThisEulers.y -= 360;
                else if (new_ThisEulers.y < 0)
                    new_ThisEulers.y += 360;
                this.thisTrans.rotation = Smooth ? tss > 1 ? Quaternion.Euler(new_ThisEulers) : Quaternion.Lerp(old_qua, Quaternion.Euler(new_ThisEulers), tss) : Quaternion.Euler(new_ThisEulers);
                break;
            case CameraState.AUTO_CAR:
                if (this.TPad.Dragging)
                {
                    new_ThisEulers.y += point.x * this.m_TurnSpeed;
                    if (new_ThisEulers.y > 360)
                        new_ThisEulers.y -= 360;
                    else if (new_ThisEulers.y < 0)
                        new_ThisEulers.y += 360;
                }
                else
                {
                    // When not dragging, the camera follows the target's heading and turns 180
                    // degrees when local forward speed is below -3.333, so it faces the direction
                    // of travel when reversing. This needs a Rigidbody on the target.
                    Rigidbody rb = followTarget.GetComponent<Rigidbody>();
                    followAngle = followTarget.eulerAngles.y;
                    Vector3 rbSpeed = (Player.CurrentObjectPlayerControl.InverseTransformDirection(rb.velocity));
                    new_ThisEulers.y = (rbSpeed.z < -3.333f) ? followAngle + 180 : followAngle;
                }
                this.thisTrans.rotation = Smooth ? tss > 1 ? Quaternion.Euler(new_ThisEulers) : Quaternion.Lerp(old_qua, Quaternion.Euler(new_ThisEulers), tss) : Quaternion.Euler(new_ThisEulers);
                break;
            case CameraState.LOCK:
                break;
            case CameraState.FixedDirection:
                // A squared length of 0.01 means a length of 0.1. Shorter directions are skipped
                // because LookRotation needs a nonzero vector.
                if (LookAtDirection.sqrMagnitude > 0.01f)
                {
                    this.thisTrans.rotation = Smooth ? tss > 1 ? Quaternion.LookRotation(LookAtDirection) : Quaternion.Lerp(old_qua, Quaternion.LookRotation(LookAtDirection), tss) : Quaternion.LookRotation(LookAtDirection);
                }
                break;
            case CameraState.FixedDirection_HANDLE:
                if (this.TPad.Dragging)
                {
                    new_ThisEulers.y += point.x * this.m_TurnSpeed;
                    if (new_ThisEulers.y > 360)
                        new_ThisEulers.y -= 360;
                    else if (new_ThisEulers.y < 0)
                        new_ThisEulers.y += 360;

                    this.thisTrans.rotation = Smooth ? tss > 1 ? Quaternion.Euler(new_ThisEulers) : Quaternion.Lerp(old_qua, Quaternion.Euler(new_ThisEulers), tss) : Quaternion.Euler(new_ThisEulers);
                }
                else
                {
                    // An empty direction falls back to the current forward, which holds the camera
                    // still and is also stored for later frames.
                    if ((LookAtDirection.x * LookAtDirection.x + LookAtDirection.y * LookAtDirection.y + LookAtDirection.z * LookAtDirection.z) < 0.01f)
                    {
                        LookAtDirection = this.thisTrans.forward;
                    }
                    var lookSide = Quaternion.LookRotation(LookAtDirection);
                    new_ThisEulers = lookSide.eulerAngles;
                    this.thisTrans.rotation = Smooth ? tss > 1 ? lookSide : Quaternion.Lerp(old_qua, lookSide, tss) : lookSide;
                }
                break;
        }

        if ((this.UseX) && TimeManager.TimeScaleTime > 0.01f)
        {
            // Tilt input is applied only with UseX on and time running, and it is clamped to the
            // tilt range.
            this.new_PivotEulers.x = Mathf.Clamp(this.new_PivotEulers.x - point.y * this.m_TurnSpeed, -this.m_TiltMin, this.m_TiltMax);
            this.pivotTrans.localEulerAngles = this.new_PivotEulers;

        }
        if (shakeDuration > 0)
        {
            // The shake timer runs down only while time is running, so a pause leaves the camera
            // at its last shaken offset.
            if (TimeManager.TimeScaleTime > 0.01f)
            {
                shakeDuration -= delta;
                // Each frame the camera is placed at a random point on a sphere of radius
                // shakeAmount around its resting position.
                camTrans.localPosition = currentCamPos + shakeAmount * Random.onUnitSphere;
            }
        }
        else
        {
            // Once the shake ends, this line also returns the camera to rest after any shake
            // offset.
            camTrans.localPosition = this.currentCamPos;
        }
    }

    private void SetLookRotation(Quaternion lookTarget)
    {
        m_TargetRot = lookTarget;
        thisTrans.rotation = lookTarget;
    }

    public void FreeLookTargetDirection(Transform lookTarget)
    {
        if (lookTarget == null)
            return;

        var eulerAngles = lookTarget.eulerAngles;
        eulerAngles.x = eulerAngles.z = 0;
        // Applies lookTarget's full rotation at once with no smoothing. A null target is ignored.
        SetLookRotation(lookTarget.rotation);
    }

    public void TurnOn()
    {
        // Enabling the component resumes LateUpdate, and enabling the Camera resumes rendering.
        this.enabled = true;
        this.cam.enabled = true;
        return;
    }
    public void TurnOff()
    {
        this.enabled = false;
        this.cam.enabled = false;
        return;
    }

    /// <summary>
    /// Temporary camera shake effect
    /// </summary>
    public void AddShakeAmount(float shakeDurationTime, float shakeAmountPerCall = 0.2f)
    {
        // Each call replaces the current shake duration and amount rather than adding to them.
        shakeAmount = shakeAmountPerCall;
        shakeDuration = shakeDurationTime;
    }

}
