using UnityEngine;

/// <summary>
/// A small replacement, written for this game, of the outside motorcycle controller asset this
/// class is named after (kept in the game's own code because it serves the game's
/// ILinkToController). Gas and brake change the bike's speed (km/h) up to maxSpeed, or maxBackSpeed
/// in reverse; steering turns it, more so the faster it goes; the Rigidbody carries it. It rides
/// only with someone on it and while it stands; a big crash lays it on its side until it is
/// aligned again.
/// </summary>
public class RMCRealisticMotorcycleController : MonoBehaviour, ILinkToController<CarInputOutputData>
{
    public bool CanControl = true;
    public bool AIController;
    public float maxSpeed = 130f;
    public float maxBackSpeed = 20f;
    /// <summary>
    /// km/h gained per second at full gas, and lost per second at full brake or with no input.
    /// </summary>
    public float acceleration = 25f;
    public float brakeDeceleration = 60f;
    public float freeDeceleration = 10f;
    /// <summary>
    /// Degrees per second of turn at full steer, reached from turnFullSpeed km/h up.
    /// </summary>
    public float turnRate = 90f;
    public float turnFullSpeed = 20f;
    public float MinEngineRPM = 1000f;
    public float maxEngineRPM = 9000f;
    /// <summary>
    /// The body that lies down on a crash; the bike's own object when not set.
    /// </summary>
    public GameObject chassis;
    public MeshFilter[] deformableMeshFilters = new MeshFilter[0];

    public float Speed;
    public bool ReverseGear;

    private float gasInput;
    private float brakeInput;
    private float steerInput;
    private float forwardSpeed;
    private bool passIn;
    private bool fall;
    private Rigidbody rb;
    private Transform selfTrans;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        selfTrans = transform;
        if (chassis == null)
            chassis = gameObject;
    }

    public CarInputOutputData GetOutput()
    {
        return new CarInputOutputData
        {
            AIController = AIController,
            reverseGear = ReverseGear,
            speed = Speed,
            engineRPM = MinEngineRPM + (maxEngineRPM - MinEngineRPM) * Mathf.Clamp01(Speed / maxSpeed),
            minEngineRPM = MinEngineRPM,
            canControl = CanControl
        };
    }

    public void SetInput(CarInputOutputData ciod)
    {
        gasInput = ciod.gasInput;
        brakeInput = ciod.brakeInput;
        steerInput = ciod.steerInput;
        ReverseGear = ciod.reverseGear;
    }

    public void SetAIController(bool AIC)
    {
        AIController = AIC;
    }

    public MeshFilter[] GetDeformableMeshFilter()
    {
        return deformableMeshFilters;
    }

    public void SetPassIn(bool passIn)
    {
        this.passIn = passIn;
    }

    public void Reset1(bool canContr, bool changingGear)
    {
        CanControl = canContr;
    }

    public void BigCrash()
    {
        SetFall(true);
    }

    public void ResetInput()
    {
        gasInput = 0f;
        brakeInput = 0f;
        steerInput = 0f;
    }

    public bool GetFall()
    {
        return fall;
    }

    /// <summary>
    /// true lays the bike on its side and stops it; false stands it up, keeping its heading.
    /// </summary>
    public void SetFall(bool fall)
    {
        this.fall = fall;
        Transform body = chassis.transform;
        body.rotation = Quaternion.Euler(0f, body.eulerAngles.y, fall ? 90f : 0f);
        if (fall)
        {
            forwardSpeed = 0f;
            Speed = 0f;
            if (rb != null)
                rb.velocity = Vector3.zero;
        }
    }

    public GameObject GetChassis()
    {
        return chassis;
    }

    public void AlignMoto()
    {
        SetFall(false);
    }

    public bool IsCarRiding()
    {
        return Speed > 1f;
    }

    private void FixedUpdate()
    {
        if (rb == null || rb.isKinematic || fall)
            return;

        float dt = Time.fixedDeltaTime;
        bool engineRunning = passIn && (CanControl || gasInput != 0f);
        // As with the cars, the player reverses with negative gas, AI gas is flipped in reverse.
        float drive = engineRunning ? gasInput : 0f;
        if (AIController && ReverseGear)
            drive = -drive;

        if (engineRunning && Speed < 1f)
        {
            if (!ReverseGear && gasInput < -0.01f)
                ReverseGear = true;
            else if (ReverseGear && gasInput > 0.01f)
                ReverseGear = false;
        }

        if (brakeInput > 0.1f)
            forwardSpeed = Mathf.MoveTowards(forwardSpeed, 0f, brakeDeceleration * brakeInput * dt);
        else if (drive > 0.01f || drive < -0.01f)
            forwardSpeed = Mathf.Clamp(forwardSpeed + drive * acceleration * dt, -maxBackSpeed, maxSpeed);
        else
            forwardSpeed = Mathf.MoveTowards(forwardSpeed, 0f, freeDeceleration * dt);

        Speed = Mathf.Abs(forwardSpeed);
        if (Speed > 0f)
        {
            float turn = steerInput * turnRate * Mathf.Clamp01(Speed / turnFullSpeed) * Mathf.Sign(forwardSpeed);
            selfTrans.rotation = Quaternion.AngleAxis(turn * dt, Vector3.up) * selfTrans.rotation;
        }
        rb.velocity = selfTrans.forward * (forwardSpeed / 3.6f);
    }
}
