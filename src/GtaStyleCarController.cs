/*
 * Drives a four-wheel car on Unity WheelColliders from gas, brake and steer values, and adds
 * engine, skid and crash audio, wheel-slip particles and mesh dents on impact. Input arrives
 * through SetInput, ApplyInput or the public fields. FixedUpdate turns that input into per-wheel
 * motor and brake torque and derives Speed in km/h, engine RPM and the speed-dependent steer
 * limit. Update runs the gearbox timer, copies collider poses onto the wheel models, refreshes
 * sounds and particles, and restores the mesh when a repair is requested. Awake caches the
 * rigidbody, wheels and steering constants before Start builds the audio sources, particles and
 * damage data that the update loops rely on.
 */
using System;
using System.Collections.Generic;
using CARS.VisualEffects;
using UnityEngine;

public class GtaStyleCarController : MonoBehaviour, ILinkToController<CarInputOutputData> {

    /// <summary>
    /// Source controller for CopyToTarget; it is not serialized, so it has to be assigned at
    /// runtime or the copy does nothing.
    /// </summary>
    [NonSerialized] GtaStyleCarController targ;

    /// <summary>
    /// Copies tuning values from targ into this controller, so data flows from targ to this one
    /// despite the menu label. It returns at once when targ is null.
    /// </summary>
    [ContextMenu("CopyToTarg")] void CopyToTarget () {
        if (targ == null) return;
        engineTorque = targ.engineTorque;
        maxEngineRPM = targ.maxEngineRPM;
        torqueDriftForce = targ.torqueDriftForce;
        isSetDriftTorque = targ.isSetDriftTorque;
        useSuspDistClamp = targ.useSuspDistClamp;
        suspDistClamp = targ.suspDistClamp;
        naturalFrequency = targ.naturalFrequency;
        dampingRatio = targ.dampingRatio;
        gearShiftingDelay = targ.gearShiftingDelay;
        highspeedsteerAngle = targ.highspeedsteerAngle;
    }

    /// <summary>
    /// A car counts as riding above 1 km/h, because Speed is measured in km/h.
    /// </summary>
    public bool IsCarRiding () => Speed > 1;

    public void StopVelocity () => rb.velocity = TransEx.V3Zero;

    public bool AIController;
    [SerializeField] Transform COM;
    /// <summary>
    /// Builds a new output object on every call. forPivot is the world height of the front-left
    /// wheel collider's transform.
    /// </summary>
    public CarInputOutputData GetOutput () => new CarInputOutputData {
        reverseGear = ReverseGear,
        speed = Speed,
        engineRPM = EngineRPM,
        canControl = CanControl,
        minEngineRPM = MinEngineRPM,
        repairNow = RepairNow,
        forPivot = FrontLeft.WCTransform.position.y
    };

    /// <summary>
    /// RepairNow set here is picked up by Damage in the next Update, but only when useDamage is on.
    /// </summary>
    public void SetInput (CarInputOutputData ciod) {
        brakeInput = ciod.brakeInput;
        gasInput = ciod.gasInput;
        steerInput = ciod.steerInput;
        ReverseGear = ciod.reverseGear;
        RepairNow = ciod.repairNow;
    }
    public void SetAIController (bool AIC) => AIController = AIC;

    public MeshFilter[] GetDeformableMeshFilter () => deformableMeshFilters;
    public void SetPassIn (bool passIn) { }

    [HeaderAttribute("Car Settings")] public const float LIMITSPEED = 160f;
    public bool engineRunning;
    public bool CanControl = true;
    /// <summary>
    /// Full steering lock below minspeedMaxSteerAngle km/h, reduced to highspeedsteerAngle above
    /// highspeedsteerAngleAtspeed km/h, and interpolated between the two; see the end of
    /// FixedUpdate.
    /// </summary>
    public float steerAngle = 40f;
    public float highspeedsteerAngle = 10f;
    public float highspeedsteerAngleAtspeed = 80f;
    public float minspeedMaxSteerAngle = 30f;
    /// <summary>
    /// Setting changingGear to true makes FixedUpdate withhold drive torque and makes UpdateGearbox
    /// run its shift timer before it picks another gear.
    /// </summary>
    public void Reset1(bool canContr, bool changingGear) {
        this.changingGear = changingGear;
        CanControl = canContr;
    }
    /// <summary>
    /// These members do nothing or return fixed values (false or null).
    /// </summary>
    public void BigCrash() { }
    public bool GetFall () => false;
    public void SetFall(bool fall) { }
    private float resetTime;
    public GameObject GetChassis () => null;
    public void AlignMoto () { }
    /// <summary>
    /// Set once in Awake to highspeedsteerAngle minus steerAngle, so it is negative when the
    /// high-speed angle is smaller, e.g. 10 - 40 = -30.
    /// </summary>
    [HideInInspector] private float deltaSteerAngle;
    /// <summary>
    /// Reciprocal of highspeedsteerAngleAtspeed computed in Awake, e.g. 1/80 = 0.0125, which lets
    /// FixedUpdate multiply instead of divide.
    /// </summary>
    [HideInInspector] private float invHighSpeedSteerAngle;
    private float curSteerAngle;
    /// <summary>
    /// Pitch rises linearly with EngineRPM/maxEngineRPM: at 4000 of 7000 RPM it is 0.75 + 1.0 *
    /// 0.571 ≈ 1.32. The "on" loop's volume rises with |gas| from minEngineSoundVolume toward
    /// maxEngineSoundVolume. The slip values read here are written in FixedUpdate.
    /// </summary>
    public void UpdateEngineSounds() {
        float absGas = gasInput < 0f ? -gasInput : gasInput;
        float pitch = minEngineSoundPitch + (maxEngineSoundPitch - minEngineSoundPitch) * (EngineRPM / maxEngineRPM);
        engineSoundOn.volume = minEngineSoundVolume + (maxEngineSoundVolume - minEngineSoundVolume) * absGas;
        engineSoundOff.volume = minEngineSoundVolume + 1f - (maxEngineSoundVolume - minEngineSoundVolume) * absGas;
        engineSoundOn.pitch = pitch;
        engineSoundOff.pitch = pitch;
        // Skid sound needs more than 10 km/h with both rear wheels grounded. Absolute side and
        // forward slips of the two rear wheels are summed and capped at 1, e.g. 0.3 + 0.2 + 0.25 +
        // 0.1 = 0.85. The sound plays only above 0.7, at that sum as volume; otherwise it is
        // stopped.
        if (Speed > 10f && RearLeft.IsGrounded && RearRight.IsGrounded) {
            float totalSlip = RearLeft.SideSlip < 0f ? -RearLeft.SideSlip : RearLeft.SideSlip;
            totalSlip += RearLeft.ForwardSlip < 0f ? -RearLeft.ForwardSlip : RearLeft.ForwardSlip;
            totalSlip += RearRight.SideSlip < 0f ? -RearRight.SideSlip : RearRight.SideSlip;
            totalSlip += RearRight.ForwardSlip < 0f ? -RearRight.ForwardSlip : RearRight.ForwardSlip;
            float skidVolume = totalSlip > 1f ? 1f : totalSlip;
            if (skidVolume > 0.7f) {
                if (!skidSound.isPlaying) skidSound.Play();
                skidSound.volume = skidVolume;
            } else if (skidSound.isPlaying) skidSound.Stop();
        } else if (skidSound.isPlaying) skidSound.Stop();
    }
    private AnimationCurve curEngineCurve;
    private float curGearSpeed;
    /// <summary>
    /// Starts the engine sounds again.
    /// </summary>
    public void ReservedAudioPlay () {
        engineSoundOn.Play ();
        engineSoundOff.Play ();
    }
    /// <summary>
    /// Update sets engineRunning back to CanControl every frame and forces it on for any non-zero
    /// gas, so the stop lasts only while CanControl is false and no gas arrives.
    /// </summary>
    public void StopEngine () {
        ResetInput();
        EngineRPM = MinEngineRPM;
        engineRunning = false;
        RearLeft.WC.motorTorque = 0f;
        RearRight.WC.motorTorque = 0f;
        FrontLeft.WC.motorTorque = 0f;
        FrontRight.WC.motorTorque = 0f;
        rb.velocity = TransEx.V3Zero;
    }
    public float gasInput;
    public float brakeInput;
    public float steerInput;
    [HideInInspector] public float handbrakeInput;
    /// <summary>
    /// Groups all sources under an "All ASs" object placed one unit forward of the car. The engine
    /// loops play on awake and the skid and crash sources start silent. The crash clip is picked at
    /// random once, here, and is null when crashClips is empty.
    /// </summary>
    private void CreateAudioSources() {
        GameObject audioRoot = new GameObject("All ASs");
        allAudioSources = audioRoot.transform;
        allAudioSources.SetParent (selfTrans, true);
        allAudioSources.localPosition = new Vector3(0f, 0f, 1f);
        allAudioSources.localRotation = TransEx.RotZero;
        engineSoundOn = CreateAudioSource (allAudioSources, selfTrans, "Engine On", 5f, 100f, 0f, engineClipOn, true, true);
        engineSoundOff = CreateAudioSource (allAudioSources, selfTrans, "Engine Off", 5f, 100f, 0f, engineClipOff, true, true);
        skidSound = CreateAudioSource (allAudioSources, selfTrans, "Skid", 5f, 50f, 0f, asphaltSkidClip, false, false);
        crashSound = CreateAudioSource (allAudioSources, selfTrans, "Crash", 5f, 20f, maxCrashSoundVolume, crashClips.Length > 0 ? crashClips[UnityEngine.Random.Range (0, crashClips.Length)] : null, false, false);
    }
    /// <summary>
    /// Written in FixedUpdate and kept within [MinEngineRPM, maxEngineRPM].
    /// </summary>
    public float EngineRPM;
    /// <summary>
    /// Average absolute rpm × radius of the motor wheels, scaled by RPMtoSpeed. FixedUpdate
    /// compares it with Speed to scale braking when the wheels turn faster than the body moves.
    /// </summary>
    private float wheelRPMToSpeed;
    /// <summary>
    /// Multiplier that brings rpm × radius onto the scale of Speed in wheelRPMToSpeed.
    /// </summary>
    public const float RPMtoSpeed = 0.3809524f;
    /// <summary>
    /// Body speed in km/h from the rigidbody velocity magnitude, so it is never negative and
    /// carries no direction.
    /// </summary>
    public float Speed;
    /// <summary>
    /// Index into gearSpeed and engineTorqueCurve, kept between 0 and totalGears - 1 by
    /// UpdateGearbox, so both arrays need at least totalGears entries.
    /// </summary>
    public int currentGear;
    public bool changingGear;
    public bool ReverseGear;
    /// <summary>
    /// Counts down from gearShiftingDelay while changingGear is true.
    /// </summary>
    private float timeChangeGear;
    /// <summary>
    /// One curve per gear, evaluated at Speed in km/h to scale engineTorque.
    /// </summary>
    public AnimationCurve[] engineTorqueCurve;
    [Header ("Engine Settings")]
    public float engineTorque = 3000.0f;
    public float maxEngineRPM = 7000.0f;
    public float MinEngineRPM = 1000.0f;
    /// <summary>
    /// Drive torque is cut at or above maxspeed going forward and at or above maxBackSpeed in
    /// reverse, both in km/h.
    /// </summary>
    public float maxspeed = 160f;
    public float maxBackSpeed = 55;
    /// <summary>
    /// When true, Update skips copying collider poses onto the wheel models.
    /// </summary>
    private bool sleepingRigid;
    public int totalGears = 6;
    [Range (0.0f, 0.5f)]
    public float gearShiftingDelay = 0.35f;
    /// <summary>
    /// Top speed of each gear in km/h. It is the upshift threshold and the speed at which engine
    /// RPM reaches maxEngineRPM in that gear.
    /// </summary>
    public float[] gearSpeed;
    [HideInInspector] private float mass;
    /// <summary>
    /// Brake torque per wheel is mass × accelarationBrake × brakeInput × 0.25, so the four wheels
    /// share the total. AutoAccelarationBrake takes its place when coasting with no gas or steer.
    /// </summary>
    public float accelarationBrake = 10f;
    public float AutoAccelarationBrake = 6f;
    [Header ("Audio Settings")]
    AudioSource engineSoundOn;
    [Header ("Audio Settings")]
    AudioSource engineSoundOff;
    public AudioClip engineClipOn;
    public AudioClip engineClipOff;
    private AudioSource crashSound;
    private AudioSource brakeSound;
    public AudioClip[] crashClips;
    public AudioClip brakeClip;
    private AudioSource skidSound;
    public AudioClip asphaltSkidClip;
    public AudioClip grassSkidClip;
    public AudioClip sandSkidClip;
    [Range (0.25f, 1.0f)]
    public float minEngineSoundPitch = 0.75f;
    [Range (1.25f, 2.0f)]
    public float maxEngineSoundPitch = 1.75f;
    [Range (0.0f, 1.0f)]
    public float minEngineSoundVolume = 0.05f;
    [Range (0.0f, 1.0f)]
    public float maxEngineSoundVolume = 0.85f;
    [Range (0.0f, 1.0f)]
    public float maxSkidSoundVolume = 1f;
    [Range (0.0f, 1.0f)]
    public float maxCrashSoundVolume = 1f;
    [Range (0.0f, 1.0f)]
    public float maxBrakeSoundVolume = 0.2f;
    Transform allAudioSources;
    [Header ("Wheels Settings")]
    [SerializeField]
    private float torqueDriftForce = 5000f;
    [SerializeField]
    private bool isSetDriftTorque = true;
    [SerializeField]
    private bool useSuspDistClamp = false;
    [SerializeField]
    private float suspDistClamp = 0.5f;
    [Range (0.0f, 20f)]
    public float naturalFrequency = 10f;
    [Range (0.0f, 3.0f)]
    public float dampingRatio = 0.8f;
    [Range (-1.0f, 1.0f)]
    public float forceShift = 0.03f;
    public bool setSuspensionDistance = true;
    public bool drawSkidmarks = true;
    [SerializeField] MyWheel FrontLeft, RearLeft, FrontRight, RearRight;
    public MyWheel p_FrontLeft => FrontLeft;
    public MyWheel p_RearLeft => RearLeft;
    public MyWheel p_FrontRight => FrontRight;
    public MyWheel p_RearRight => RearRight;
    /// <summary>
    /// Filled in Awake in the order FL, FR, RL, RR and used there to count motor wheels.
    /// </summary>
    private MyWheel[] AllWheels;
    /// <summary>
    /// 1 / number of motor wheels, e.g. 0.5 for two driven wheels, which splits drive torque
    /// between them. It is 0 when no wheel is driven, which zeroes drive torque and
    /// wheelRPMToSpeed.
    /// </summary>
    private float invCountMotorWheels;
    [NonSerialized] public Vector3 curRigVel;
    [NonSerialized] public float curMagnRigVel;
    /// <summary>
    /// Treats each wheel as a mass-spring system with natural frequency ω and damping ratio ζ:
    /// stiffness = m·ω² and damper = 2·ζ·m·ω. For sprungMass 300, ω 10 and ζ 0.8 this gives a
    /// spring of 30000 and a damper of 4800.
    /// </summary>
    private void SetupWheelSuspension (MyWheel wheel) {
        WheelCollider wheelCollider = wheel.WC;
        JointSpring spring = wheelCollider.suspensionSpring;
        float sprungMass = wheelCollider.sprungMass;
        float massFrequency = sprungMass * naturalFrequency;
        spring.spring = massFrequency * naturalFrequency;
        spring.damper = (dampingRatio + dampingRatio) * massFrequency;
        spring.targetPosition = 0.5f;
        wheelCollider.suspensionSpring = spring;
        Vector3 wheelLocalPos = transform.InverseTransformPoint(wheelCollider.transform.position);
        // Puts the force application point at the centre-of-mass height above the wheel's bottom,
        // in car-local space, before forceShift is subtracted. comPos must already be set, as
        // Awake does.
        float forcePointDistance = comPos.y - wheelLocalPos.y + wheelCollider.radius;
        wheelCollider.forceAppPointDistance = forcePointDistance - forceShift;
        if ((spring.targetPosition > 0f) && setSuspensionDistance) {
            // Picks a travel length so that the static load m·g compresses the spring to
            // targetPosition 0.5: 300 × 9.81 / (0.5 × 30000) ≈ 0.196.
            wheel.SuspensionDistance = sprungMass * TimeManager.MagnGravity / (spring.targetPosition * spring.spring);
            if (useSuspDistClamp) wheel.SuspensionDistance = Mathf.Clamp (wheel.SuspensionDistance, 0f, suspDistClamp);
            wheelCollider.suspensionDistance = wheel.SuspensionDistance;
        }
    }
    /// <summary>
    /// Called from Awake and, for non-AI cars, every Update, so tuning changes and new sprung
    /// masses take effect while playing.
    /// </summary>
    public void UpdateSuspension() {
        SetupWheelSuspension (FrontLeft);
        SetupWheelSuspension (FrontRight);
        SetupWheelSuspension (RearLeft);
        SetupWheelSuspension (RearRight);
    }
    [HideInInspector] private YieldInstruction yi_gear;
    /// <summary>
    /// True while the car is in player mode, where all four slip effect objects stay active and
    /// only their emission is switched. In AI mode the objects themselves are switched on and off.
    /// </summary>
    private bool psWheelsPlayer;
    [Header ("VusialEffect Settings")]
    public bool useDamage = true;
    /// <summary>
    /// When empty, InitDamage falls back to the MeshFilter on the model renderer.
    /// </summary>
    public MeshFilter[] deformableMeshFilters;
    public float randomizeVertices = 1;
    public float damageRadius = 0.5f;
    private float minimumVertDistanceForDamagedMesh = 0.002f;
    public float maximumDamage = 0.5f;
    /// <summary>
    /// Relative collision speed, in m/s, below which OnCollisionEnter does nothing.
    /// </summary>
    private float minimumCollisionForce = 5.0f;
    public float damageMultiplier = 1f;
    /// <summary>
    /// One vertex snapshot per deformable filter at the same index. Repair restores from it and it
    /// caps how far dents can move vertices.
    /// </summary>
    private originalMeshVerts[] originalMeshData;
    public bool contactSparkle = true;
    public int maximumContactSparkle = 5;
    private List<ParticleSystem> contactSparkeList = new List<ParticleSystem> ();
    private float motorBrake;
    private float motorTorque;
    public GroundMaterial _groundMaterial;
    public bool UseParticle = true;
    private Transform allContactParticles;
    /// <summary>
    /// Dent direction in car-local space, set in OnCollisionEnter just before DeformMesh reads it.
    /// </summary>
    Vector3 localVector;
    public bool RepairNow;
    Transform selfTrans;
    GroundVehicle info;
    Rigidbody rb;
    Vector3 comPos;
    private float TimeDeltaTime;
    private float TimeFixedDeltaTime;
    private bool particleInit;
    /// <summary>
    /// Order matters: info supplies the transform and rigidbody, comPos must exist before
    /// UpdateSuspension, and gearSpeed needs at least one entry for the first-gear lookup. Without
    /// a COM transform, comPos stays zero and the car's local origin becomes the centre of mass.
    /// </summary>
    private void Awake () {
        info = GetComponent<GroundVehicle>();
        // A vehicle without an AI component is always driven as a player car.
        if(info.AI == null) 
            AIController = false;
        selfTrans = info.TF;
        AllWheels = new MyWheel[4] {
            FrontLeft,
            FrontRight,
            RearLeft,
            RearRight
        };
        yi_gear = new WaitForSeconds (gearShiftingDelay);
        rb = info.RB;
        if (COM != null) comPos = selfTrans.InverseTransformPoint(COM.position);
        rb.centerOfMass = comPos;
        mass = rb.mass;
        // Caps spin at 12 rad/s.
        rb.maxAngularVelocity = 12f;

        UpdateSuspension();
        int motorWheelCount = 0, wheelIndex = 0;
        while (wheelIndex < 4) {
            if (AllWheels[wheelIndex].motorWheel)
                motorWheelCount++;
            wheelIndex++;
        }
        // Example: two driven wheels give 0.5; no driven wheels give 0 instead of a division by
        // zero.
        invCountMotorWheels = motorWheelCount > 0 ? 1f / motorWheelCount : 0f;
        currentGear = 0;
        curGearSpeed = gearSpeed[currentGear];
        timeChangeGear = gearShiftingDelay;
        deltaSteerAngle = highspeedsteerAngle - steerAngle;
        invHighSpeedSteerAngle = 1f / highspeedsteerAngleAtspeed;
    }
    /// <summary>
    /// Reapplies the centre of mass each time the component is enabled.
    /// </summary>
    private void OnEnable () => rb.centerOfMass = comPos;
    /// <summary>
    /// Falls back to fallbackParent when parent is null. spatialBlend 1 makes the source fully 3D,
    /// audible out to maxDistance.
    /// </summary>
    private AudioSource CreateAudioSource (Transform parent, Transform fallbackParent,
        string sourceName, float minDistance, float maxDistance, float volume,
        AudioClip clip, 
        bool loop = false, bool playOnAwake = false
    ) {
        GameObject sourceObject = new GameObject (sourceName);
        Transform sourceTransform = sourceObject.transform;
        sourceTransform.SetParent (parent != null ? parent : fallbackParent, true);
        sourceTransform.localPosition = TransEx.V3Zero;
        sourceTransform.localRotation = TransEx.RotZero;
        AudioSource source = sourceObject.AddComponent<AudioSource> ();
        source.priority = 128;
        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.volume = volume;
        source.playOnAwake = playOnAwake;
        source.clip = clip;
        source.loop = loop;
        source.spatialBlend = 1;
        AudioController.Register(source, false);
        return source;
    }
    #region Effects
    /// <summary>
    /// InitParticles must run before InitDamage because the sparkle effects are parented to
    /// allContactParticles.
    /// </summary>
    private void Start () {
        CreateAudioSources ();
        InitParticles ();
        if (useDamage) InitDamage ();
    }
    /// <summary>
    /// Handbrake, reverse and repair flags are left untouched.
    /// </summary>
    public void ResetInput () {
        gasInput = 0;
        brakeInput = 0;
        steerInput = 0;
    }
    /// <summary>
    /// Places the effect at the wheel collider's local position lowered by the wheel radius, where
    /// the tyre meets the ground, under allContactParticles.
    /// </summary>
    private void CreateWheelParticle (MyWheel wheel, out GameObject particle, string effectName) {
        Vector3 particlePos = wheel.WCTransform.localPosition;
        particlePos.y -= wheel.Radius;
        particle = CarVisualEffectController.CreateEffect (new DefaultParameters (effectName, allContactParticles, particlePos, Quaternion.identity));
    }
    /// <summary>
    /// A new root object is created on every call, while the four wheel effects are made only on
    /// the first call with UseParticle on, guarded by particleInit.
    /// </summary>
    public void InitParticles () {
        GameObject particlesRoot = new GameObject ("All Contact Particles");
        allContactParticles = particlesRoot.transform;
        allContactParticles.SetParent (selfTrans, true);
        allContactParticles.localPosition = TransEx.V3Zero;
        allContactParticles.localRotation = Quaternion.identity;
        if (UseParticle && !particleInit) {
            CreateWheelParticle (FrontLeft, out FrontLeft.Asphalt, "wheelSlipAsphalt");
            CreateWheelParticle (FrontRight, out FrontRight.Asphalt, "wheelSlipAsphalt");
            CreateWheelParticle (RearLeft, out RearLeft.Asphalt, "wheelSlipAsphalt");
            CreateWheelParticle (RearRight, out RearRight.Asphalt, "wheelSlipAsphalt");
            // The emission module is a handle to the particle system, so later writes to
            // emisMod.enabled switch emission on the live effect.
            FrontLeft.emisMod = FrontLeft.Asphalt.GetComponent<ParticleSystem> ().emission;
            FrontRight.emisMod = FrontRight.Asphalt.GetComponent<ParticleSystem> ().emission;
            RearLeft.emisMod = RearLeft.Asphalt.GetComponent<ParticleSystem> ().emission;
            RearRight.emisMod = RearRight.Asphalt.GetComponent<ParticleSystem> ().emission;
            particleInit = true;
        }
    }
    /// <summary>
    /// Snapshots the original vertices so dents can be capped and later repaired, then creates
    /// maximumContactSparkle sparkle effects when contactSparkle is on.
    /// </summary>
    public void InitDamage () {
        if (deformableMeshFilters.Length == 0) {
            deformableMeshFilters = new MeshFilter[1] {
                info.Details.ModelRenderer.GetComponent<MeshFilter>()
            };
        }
        LoadOriginalMesh ();
        if (contactSparkle) {
            for (int i = 0; i < maximumContactSparkle; i++) {
                VisualEffectController.AAAAAAAAAAAAAAuj (new DefaultParameters (allContactParticles));
            }
        }
    }
    /// <summary>
    /// Reading MeshFilter.mesh gives each filter its own mesh instance, and vertices returns a
    /// copy, so the snapshot is not changed by later deformation.
    /// </summary>
    private void LoadOriginalMesh () {
        originalMeshData = new originalMeshVerts[deformableMeshFilters.Length];
        for (int i = 0; i < deformableMeshFilters.Length; i++) {
            originalMeshData[i].meshVerts = deformableMeshFilters[i].mesh.vertices;
        }
    }

    /// <summary>
    /// Copies every snapshot vertex back and rebuilds normals and bounds. The flag is cleared so
    /// each request repairs only once, and the snapshot is rebuilt lazily if it is missing.
    /// </summary>
    private void Damage () {
        if (RepairNow) {
            for (int i = 0; i < deformableMeshFilters.Length; i++) {
                Vector3[] vertices = deformableMeshFilters[i].mesh.vertices;
                if (originalMeshData == null)
                    LoadOriginalMesh ();
                for (int v = 0; v < vertices.Length; v++) {
                    vertices[v] = originalMeshData[i].meshVerts[v];
                }
                deformableMeshFilters[i].mesh.vertices = vertices;
                deformableMeshFilters[i].mesh.RecalculateNormals();
                deformableMeshFilters[i].mesh.RecalculateBounds();
                RepairNow = false;
            }
        }
    }
    /// <summary>
    /// For each contact, every vertex within damageRadius of the contact point in mesh space is
    /// pushed along localVector. The push falls off linearly from 1 at the point to 0 at the
    /// radius, is scaled by impactFactor and gets a small random jitter of randomizeVertices/500.
    /// With radius 0.5 and distance 0.2 the falloff is 0.6. Only bounds are recalculated, not
    /// normals.
    /// </summary>
    private void DeformMesh (Mesh mesh, Vector3[] originalVertices, Collision collision, float impactFactor, Transform meshTransform, Quaternion rotation) {
        Vector3[] vertices = mesh.vertices;
        foreach (ContactPoint contact in collision.contacts) {
            Vector3 localPoint = meshTransform.InverseTransformPoint (contact.point);

            for (int v = 0; v < vertices.Length; v++) {
                if ((localPoint - vertices[v]).magnitude < damageRadius) {
                    vertices[v] = vertices[v]
                        + rotation * (localVector * (damageRadius - (localPoint - vertices[v]).magnitude) / 
                            damageRadius * impactFactor + UnityEngine.Random.onUnitSphere * (randomizeVertices / 500f));
                    // Limits a vertex's total offset from its original position to maximumDamage;
                    // a value of 0 or less turns the limit off.
                    if (maximumDamage > 0) {
                        if ((vertices[v] - originalVertices[v]).magnitude > maximumDamage) {
                            vertices[v] = originalVertices[v] + (vertices[v] - originalVertices[v])
                            .normalized * maximumDamage;
                        }
                    }
                }
            }
        }
        mesh.vertices = vertices;
        mesh.RecalculateBounds();
    }
    /// <summary>
    /// Moves and plays idle sparkle systems in list order and returns as soon as one is already
    /// playing; an empty list does nothing.
    /// </summary>
    private void PlayContactSparkle (Vector3 position) {
        int count = contactSparkeList.Count;
        for (int i = 0; i < count; i++) {
            if (contactSparkeList[i].isPlaying)
                return;
            contactSparkeList[i].transform.position = position;
            ParticleSystem.EmissionModule emission = contactSparkeList[i].emission;
            emission.enabled = true;
            contactSparkeList[i].Play ();
        }
    }
    #endregion
    private void Update () {
        if (!AIController)
            UpdateSuspension ();

        // The engine follows CanControl every frame, and any non-zero gas turns it on regardless.
        engineRunning = CanControl;
        TimeFixedDeltaTime = TimeManager.TimeFixedDeltaTime;
        TimeDeltaTime = TimeManager.TimeDeltaTime;
        if (gasInput != 0) { engineRunning = true; }
        if (engineRunning) UpdateGearbox ();
        if (!sleepingRigid) {
            Quaternion wheelRot; Vector3 wheelPos;
            FrontLeft.WC.GetWorldPose (out wheelPos, out wheelRot);
            FrontLeft.VisualModelTransform.position = wheelPos;
            FrontLeft.VisualModelTransform.rotation = wheelRot;
            FrontRight.WC.GetWorldPose (out wheelPos, out wheelRot);
            FrontRight.VisualModelTransform.position = wheelPos;
            FrontRight.VisualModelTransform.rotation = wheelRot;
            RearLeft.WC.GetWorldPose (out wheelPos, out wheelRot);
            RearLeft.VisualModelTransform.position = wheelPos;
            RearLeft.VisualModelTransform.rotation = wheelRot;
            RearRight.WC.GetWorldPose (out wheelPos, out wheelRot);
            RearRight.VisualModelTransform.position = wheelPos;
            RearRight.VisualModelTransform.rotation = wheelRot;
        }
        // The ground material is forced to Asphalt every frame, so the asphalt effect depends only
        // on wheel slip.
        _groundMaterial = GroundMaterial.Asphalt;
        if (engineRunning) UpdateEngineSounds ();
        if (useDamage) Damage ();
        bool emissionEnabled;
        // On the first player frame after the particles exist, all effect objects are activated
        // with emission off. When the car becomes AI-driven, the objects are deactivated and
        // emission turned back on, so that UpdateWheelParticle toggles the objects instead.
        if (particleInit && !AIController && !psWheelsPlayer) {
            psWheelsPlayer = true;
            FrontLeft.emisMod.enabled = RearRight.emisMod.enabled = RearLeft.emisMod.enabled = FrontRight.emisMod.enabled = emissionEnabled = false;
            FrontLeft.Asphalt.SetActive (true);
            FrontRight.Asphalt.SetActive (true);
            RearLeft.Asphalt.SetActive (true);
            RearRight.Asphalt.SetActive (true);
        }
        if (AIController && psWheelsPlayer) {
            psWheelsPlayer = false;
            FrontLeft.Asphalt.SetActive (false);
            FrontRight.Asphalt.SetActive (false);
            RearLeft.Asphalt.SetActive (false);
            RearRight.Asphalt.SetActive (false);
            FrontLeft.emisMod.enabled = RearRight.emisMod.enabled = RearLeft.emisMod.enabled = FrontRight.emisMod.enabled = emissionEnabled = true;
        }
        if (UseParticle && engineRunning) {
            UpdateWheelParticle (FrontLeft);
            UpdateWheelParticle (FrontRight);
            UpdateWheelParticle (RearLeft);
            UpdateWheelParticle (RearRight);
        } else if (particleInit) {
            if (FrontLeft.Asphalt.activeSelf)
                FrontLeft.Asphalt.SetActive (false);
            if (FrontRight.Asphalt.activeSelf)
                FrontRight.Asphalt.SetActive (false);
            if (RearLeft.Asphalt.activeSelf)
                RearLeft.Asphalt.SetActive (false);
            if (RearRight.Asphalt.activeSelf)
                RearRight.Asphalt.SetActive (false);
        }
    }
    private void FixedUpdate () {
        if (isSetDriftTorque && !AIController) {
            // Adds yaw about the car's up axis proportional to steer × gas: full steer with full
            // gas gives torqueDriftForce. Its sign flips with negative gas.
            rb.AddRelativeTorque (TransEx.V3Up * (steerInput * gasInput) * torqueDriftForce);
        }
        curRigVel = rb.velocity;
        curMagnRigVel = (float)Math.Sqrt ((curRigVel.x * curRigVel.x) + (curRigVel.y * curRigVel.y) + (curRigVel.z * curRigVel.z));
        sleepingRigid = !(curMagnRigVel >= 0.01f || steerInput == 0 || gasInput == 0);
        // Converts m/s to km/h.
        Speed = curMagnRigVel * 3.6f;
        // The engine-off branch runs once per stop because of isEndEngineRunning. It zeroes drive
        // torque, applies a fixed quarter-share brake to each wheel and stops all loops. The early
        // return leaves slips, steering and RPM unchanged while the engine is off.
        if (!engineRunning) {
            if(!isEndEngineRunning) {
                isEndEngineRunning = true;
                FrontLeft.WC.motorTorque = 0;
                FrontRight.WC.motorTorque = 0;
                RearLeft.WC.motorTorque = 0;
                RearRight.WC.motorTorque = 0;
                FrontRight.WC.brakeTorque = mass * accelarationBrake * 0.25f;
                FrontLeft.WC.brakeTorque = mass * accelarationBrake * 0.25f;
                RearLeft.WC.brakeTorque = mass * accelarationBrake * 0.25f;
                RearRight.WC.brakeTorque = mass * accelarationBrake * 0.25f;
                engineSoundOff.Stop();
                engineSoundOn.Stop();
                skidSound.Stop();
            }
            return;
        }
        // The first running step after a stop restarts the engine loops.
        if (isEndEngineRunning) {
            isEndEngineRunning = false;
            engineSoundOff.Play();
            engineSoundOn.Play();
        }
        // Slip values are read from the hit even when GetGroundHit reports no contact.
        FrontLeft.IsGrounded = FrontLeft.WC.GetGroundHit (out FrontLeft.Hit);
        FrontLeft.ForwardSlip = FrontLeft.Hit.forwardSlip;
        FrontLeft.SideSlip = FrontLeft.Hit.sidewaysSlip;
        RearLeft.IsGrounded = RearLeft.WC.GetGroundHit (out RearLeft.Hit);
        RearLeft.ForwardSlip = RearLeft.Hit.forwardSlip;
        RearLeft.SideSlip = RearLeft.Hit.sidewaysSlip;
        FrontRight.IsGrounded = FrontRight.WC.GetGroundHit (out FrontRight.Hit);
        FrontRight.ForwardSlip = FrontRight.Hit.forwardSlip;
        FrontRight.SideSlip = FrontRight.Hit.sidewaysSlip;
        RearRight.IsGrounded = RearRight.WC.GetGroundHit (out RearRight.Hit);
        RearRight.ForwardSlip = RearRight.Hit.forwardSlip;
        RearRight.SideSlip = RearRight.Hit.sidewaysSlip;
        // Lets outside code set the front wheels' steer angle without this step overwriting it.
        // curSteerAngle used here comes from the end of the previous physics step.
        if (!DontTouchCurSteerAngle) {
            FrontLeft.WC.steerAngle = curSteerAngle * steerInput;
            FrontRight.WC.steerAngle = curSteerAngle * steerInput;
        }
        // Drive torque for the current gear taken from its curve at the current speed.
        float motorTorqueMult = engineTorque * engineTorqueCurve[currentGear].Evaluate (Speed);
        motorBrake = 0f;
        motorTorque = 0f;
        // AI cars in reverse get negated torque; player cars reverse by sending negative gas.
        if (Speed < (ReverseGear ? maxBackSpeed : maxspeed) && !changingGear) {
            motorTorque = motorTorqueMult * gasInput * invCountMotorWheels;
            if (AIController)
                if (ReverseGear)
                    motorTorque = -motorTorque;
        }
        // Ratio of wheel-surface speed to body speed, at least 1, using the previous step's
        // wheelRPMToSpeed. Near standstill it is 1. Wheels at 40 while Speed is 20 give 2,
        // doubling brake torque.
        float fixerrrr = Speed <= 1e-2F && Speed >= -1e-2F ? 1 : wheelRPMToSpeed / Speed;
        if (fixerrrr < 1)
            fixerrrr = 1;
        // Any brake above 0.1 cancels drive torque. With gas and steer both within ±0.01, the
        // lighter coast brake applies instead.
        if (brakeInput > 0.1F) {
            motorTorque = 0f;
            motorBrake = mass * accelarationBrake * brakeInput * 0.25f * fixerrrr;
        } else if ((gasInput <= 1e-2F && gasInput >= -1e-2F) &&
            (steerInput <= 1e-2F && steerInput >= -1e-2F)) {
            motorTorque = 0f;
            motorBrake = mass * AutoAccelarationBrake * 0.25f * fixerrrr;
        }
        // Despite its name, this sums rpm × radius over every motor wheel, front or rear.
        float rearWheelsRPMToSpeed = 0f;
        FrontLeft.WC.brakeTorque = motorBrake;
        if (FrontLeft.motorWheel) {
            FrontLeft.WC.motorTorque = motorTorque;
            rearWheelsRPMToSpeed += (FrontLeft.WC.rpm * FrontLeft.Radius);
        }
        FrontRight.WC.brakeTorque = motorBrake;
        if (FrontRight.motorWheel) {
            FrontRight.WC.motorTorque = motorTorque;
            rearWheelsRPMToSpeed += (FrontRight.WC.rpm * FrontRight.Radius);
        }
        RearLeft.WC.brakeTorque = motorBrake;
        if (RearLeft.motorWheel) {
            RearLeft.WC.motorTorque = motorTorque;
            rearWheelsRPMToSpeed += (RearLeft.WC.rpm * RearLeft.Radius);
        }
        RearRight.WC.brakeTorque = motorBrake;
        if (RearRight.motorWheel) {
            RearRight.WC.motorTorque = motorTorque;
            rearWheelsRPMToSpeed += (RearRight.WC.rpm * RearRight.Radius);
        }
        // The absolute value is taken of the sum, then averaged over the motor wheels and scaled.
        rearWheelsRPMToSpeed = rearWheelsRPMToSpeed < 0 ? -rearWheelsRPMToSpeed : rearWheelsRPMToSpeed;
        wheelRPMToSpeed = rearWheelsRPMToSpeed * (invCountMotorWheels * GtaStyleCarController.RPMtoSpeed);

        // RPM is the current gear's share of its top speed, clamped to 0..1 and mapped onto
        // [MinEngineRPM, maxEngineRPM]. With gearSpeed 40 and Speed 30 the share is 0.75, giving
        // 1000 + 6000 × 0.75 = 5500.
        float speedMagnInGear = Speed / curGearSpeed;
        if (speedMagnInGear > 1)
            speedMagnInGear = 1;
        else if (speedMagnInGear < 0)
            speedMagnInGear = 0;
        float RPM = MinEngineRPM +
            (maxEngineRPM - MinEngineRPM) * speedMagnInGear;

        if (RPM > maxEngineRPM)
            RPM = maxEngineRPM;
        else if (RPM < MinEngineRPM)
            RPM = MinEngineRPM;
        EngineRPM = RPM;

        // Example with the defaults: at 50 km/h, 40 + (-30) × 50 × 0.0125 = 21.25 degrees. Above
        // 80 km/h it is 10 degrees and below 30 km/h it is 40.
        if (Speed > highspeedsteerAngleAtspeed)
            curSteerAngle = highspeedsteerAngle;
        else {
            if (Speed < minspeedMaxSteerAngle)
                curSteerAngle = steerAngle;
            else
                curSteerAngle = steerAngle + deltaSteerAngle * Speed * invHighSpeedSteerAngle;
        }
    }
    //GEARBOX
    private bool isEndEngineRunning = true;
    /// <summary>
    /// When true, FixedUpdate leaves the front wheels' steerAngle alone.
    /// </summary>
    public bool DontTouchCurSteerAngle;
    public void SetMaxSpeed (float value) => maxspeed = value;
    /// <summary>
    /// The share of the steer angle the front wheels turn by, from -1 (left) to 1 (right).
    /// </summary>
    public void SetSteerFactor (float factor) => steerInput = factor;
    /// <summary>
    /// While a shift is pending it counts the timer down and returns, so at most one gear change
    /// happens per gearShiftingDelay. When the timer expires it clears the flag, refreshes
    /// curGearSpeed and reloads the timer. Otherwise it checks, in order: upshift, downshift,
    /// entering reverse and leaving reverse.
    /// </summary>
    public void UpdateGearbox () {
        if (changingGear) {
            if (timeChangeGear <= 0) {
                changingGear = false;
                curGearSpeed = gearSpeed[currentGear];
                timeChangeGear = gearShiftingDelay;
            } else timeChangeGear -= TimeManager.TimeDeltaTime;
            return;
        }
        curGearSpeed = gearSpeed[currentGear];
        // Upshift when forward speed reaches the current gear's top speed and a higher gear
        // exists.
        if (!ReverseGear && currentGear < totalGears - 1 && Speed >= curGearSpeed) {
            currentGear++;
            changingGear = true;
        } else if (currentGear > 0 && Speed < gearSpeed[currentGear - 1] * 0.9f) {
            currentGear--;
            ReverseGear = false;
            changingGear = true;
        } else if (!ReverseGear && Speed < 1 && gasInput < -0.01f && currentGear == 0) {
            ReverseGear = true;
            changingGear = true;
        } else if (ReverseGear && Speed < 1 && gasInput > 0.01f && currentGear == 0) {
            ReverseGear = false;
            changingGear = true;
        }
    }
    private InputCar curInput;
    private InputCar PrevInput;
    /// <summary>
    /// A wheel counts as slipping above 0.1 sideways or 0.15 forward slip. In AI mode the effect
    /// object is toggled; in player mode only its emission is.
    /// </summary>
    private void UpdateWheelParticle (MyWheel wheel) {
        if (wheel == null || wheel.Asphalt == null) return;
        if (!particleInit) InitParticles ();
        bool isSlipping = wheel.SideSlip > 0.1f || wheel.SideSlip < -0.1f ||
           wheel.ForwardSlip > 0.15f || wheel.ForwardSlip < -0.15f;
        bool showAsphalt = isSlipping && _groundMaterial == GroundMaterial.Asphalt;
        if (!psWheelsPlayer) {
            if (wheel.Asphalt.activeSelf != showAsphalt)
                wheel.Asphalt.SetActive (showAsphalt);
        } else {
            wheel.emisMod.enabled = showAsphalt;
        }
    }
    /// <summary>
    /// Below 5 km/h on a non-kinematic body, a roll or pitch angle between 60 and 300 degrees
    /// counts as tipped over. Time accumulates, twice per call when both hold, and after 3 seconds
    /// each call applies 200 damage to CarLife. The timer resets when the car is upright or moving.
    /// </summary>
    public void CheckFlipped() {
        if(Speed < 5f && !rb.isKinematic) {
            bool rolled = selfTrans.eulerAngles.z < 300 && selfTrans.eulerAngles.z > 60;
            bool pitched = selfTrans.eulerAngles.x < 300 && selfTrans.eulerAngles.x > 60;
            if(!rolled && !pitched) resetTime = 0f;
            if(rolled) {
                resetTime += TimeDeltaTime;
                if(resetTime > 3) {
                    GetComponent<CarLife>().SetDamage(200f);
                }
            }
            if(pitched) {
                resetTime += TimeDeltaTime;
                if(resetTime > 3) {
                    GetComponent<CarLife>().SetDamage(200f);
                }
            }
        } else resetTime = 0f;
    }
#region CollisionEnter
    /// <summary>
    /// Squared relative speed is compared with the squared threshold, which avoids a square root.
    /// </summary>
    private void OnCollisionEnter (Collision collision) {
        ContactPoint[] collisionPoints = collision.contacts;
        Vector3 relativeVelocity = collision.relativeVelocity;
        if (collisionPoints.Length < 1 || relativeVelocity.x * relativeVelocity.x + relativeVelocity.y * relativeVelocity.y + relativeVelocity.z * relativeVelocity.z < minimumCollisionForce * minimumCollisionForce)
            return;
        // Crash sound needs clips, another object not tagged AI or Player, a first contact
        // collider that is not the car's parent, and own speed above 3 m/s.
        if (crashClips.Length > 0 && !collision.gameObject.CompareTag ("AI") && !collision.gameObject.CompareTag ("Player") && collisionPoints[0].thisCollider.gameObject.transform != selfTrans.parent) {
            if (info.RB.velocity.magnitude > 3)
                crashSound.Play ();
        }
        if (useDamage) {
            PlayContactSparkle (collisionPoints[0].point);
            
            Vector3 hitNormal = collisionPoints[0].normal;
            // Scales the impact by how far the hit normal is from the car's up axis: a side hit
            // keeps full speed, while a hit from directly above or below drops to near zero.
            relativeVelocity *= (1.0f - Mathf.Abs(Vector3.Dot(selfTrans.up, hitNormal)));
            // The absolute cosine between the hit normal and the impact direction is 1 for a
            // head-on hit and near 0 for a glancing one. It gates the dent and becomes
            // DeformMesh's impactFactor.
            float relativeVelocityMagn = Mathf.Abs(Vector3.Dot(hitNormal, relativeVelocity.normalized));

            if(relativeVelocity.magnitude * relativeVelocityMagn >= minimumCollisionForce) {
                if (!AIController)
                    FreeLookCam.I.AddShakeAmount (0.1f, 0.1f);
                // A 10 m/s side hit with damageMultiplier 1 gives a dent vector of length 0.2 in
                // car-local space.
                localVector = selfTrans.InverseTransformDirection (relativeVelocity) * (damageMultiplier / 50f);
                if (originalMeshData == null)
                    LoadOriginalMesh ();
                for (int i = 0; i < deformableMeshFilters.Length; i++) {
                    DeformMesh (deformableMeshFilters[i].mesh, originalMeshData[i].meshVerts, collision,
                        relativeVelocityMagn, deformableMeshFilters[i].transform, TransEx.RotZero);
                }
            }
        }
    }
#endregion
    /// <summary>
    /// Reverse and repair flags are not changed here, unlike SetInput.
    /// </summary>
    public void ApplyInput (InputCar input) {
        steerInput = input.steer;
        gasInput = input.throttle;
        brakeInput = input.brake;
    }
    public enum WheelType {
        FWD,
        RWD,
        AWD
    }
    /// <summary>
    /// Only Asphalt is assigned within this class.
    /// </summary>
    public enum GroundMaterial {
        Asphalt = 0,
        Grass = 1,
        Sand = 2
    }
    /// <summary>
    /// Serialized wheel setup (collider, transforms, radius, motorWheel) plus runtime state.
    /// FixedUpdate fills the hit and slips, and InitParticles creates the effect objects. Radius is
    /// set by hand and is used for the particle height and the rpm-to-speed sum.
    /// </summary>
    [Serializable] public class MyWheel {
        //WheelInfo Parts
        [NonSerialized] public bool IsGrounded;
        public WheelHit Hit;
        public float Radius;
        public float SuspensionDistance;
        [NonSerialized] public float ForwardSlip;
        [NonSerialized] public float SideSlip;
        //Unity Wheel
        public WheelCollider WC;
        public Transform WCTransform;
        public Transform VisualModelTransform;
        // Visual effects
        // Asphalt
        [NonSerialized] public GameObject Asphalt;
        // Sand
        [NonSerialized] public GameObject Sand;
        // Grass
        [NonSerialized] public GameObject Grass;
        public bool motorWheel;
        public ParticleSystem.EmissionModule emisMod;
        /// <summary>
        /// Replaces the stored hit with a default WheelHit.
        /// </summary>
        public void ResetHit() {
            Hit = new WheelHit();
        }
    }
    /// <summary>
    /// Because this is a struct, LoadOriginalMesh writes each array element in place without
    /// allocating it first.
    /// </summary>
    private struct originalMeshVerts {
        public Vector3[] meshVerts;
    }
}
