using UnityEngine;

[System.Serializable]
public class InputThirdCharacter
{
    public bool AutoGetUp = true;

    [System.NonSerialized]
    public Vector3 MoveDir;//direction movement
    [System.NonSerialized]
    public Vector3 RotDir;//where rotate
    [System.NonSerialized]
    public Vector3 DeltaMove;// delta animation on movement
    [System.NonSerialized]
    public Vector3 CurPos;//current position
    [System.NonSerialized]
    public Quaternion CurRotate;//current rotate
    [System.NonSerialized]
    public Quaternion DeltaRot;//rotation animation
    [System.NonSerialized]
    public Quaternion TargetRotate;// rotation on move
    public bool UseRotDir = true;
    public bool SmoothRot = true;
    [System.NonSerialized]
    public Vector3 VelocityMove;// for smooth move
    public float DampAnim;// clamp velocity by animations vertical
    public bool DisableRotation;
    public bool MatchTarget;
    [System.NonSerialized]
    public Vector3 RelativeMoveDir;
    [System.NonSerialized]
    public int Action;// action by anim
    [System.NonSerialized]
    public int[] EnvironmentState;//state on environment 
    [System.NonSerialized]
    public int[] GroundState;//state on ground
    [System.NonSerialized]
    public int[] StateMove;//state on move
    [System.NonSerialized]
    public int[] TypeMove;// type on move
    [System.NonSerialized]
    public int LinearMove;// liner move 
    [System.NonSerialized]
    public int[] AirState;//countState on air
    [System.NonSerialized]
    public int[] FallState;// if fall

    /// <summary>
    /// Constructor
    /// </summary>
    public InputThirdCharacter()
    {
        // One slot per counted state. The lengths are fixed here, and InitDefValues only zeroes
        // them.
        EnvironmentState = new int[CountEnums.CountEnvironmentStates];
        GroundState = new int[CountEnums.CountCharacterGroundStates];
        StateMove = new int[CountEnums.CountCharacterMoveStates];
        TypeMove = new int[CountEnums.CountCharacterMoveTypes];
        AirState = new int[CountEnums.CountCharacerAirState];
        FallState = new int[CountEnums.CountCharacterFallStates];
    }

    /// <summary>
    /// default values for clamp
    /// </summary>
    public void InitDefValues()
    {
        int i = 0;
        for (; i < EnvironmentState.Length; i++)
        {
            EnvironmentState[i] = 0;
        }

        i = 0;
        for (; i < GroundState.Length; i++)
        {
            GroundState[i] = 0;
        }

        i = 0;
        for (; i < StateMove.Length; i++)
        {
            StateMove[i] = 0;
        }

        i = 0;
        for (; i < TypeMove.Length; i++)
        {
            TypeMove[i] = 0;
        }

        i = 0;
        for (; i < AirState.Length; i++)
        {
            AirState[i] = 0;
        }

        i = 0;
        for (; i < FallState.Length; i++)
        {
            FallState[i] = 0;
        }
    }

    /// <summary>
    /// update info for control
    /// </summary>
    public void Update(Animator anim, Rigidbody rb, Transform tf)
    {
        // When the time step is near zero, such as while paused, the animator's root-motion deltas
        // are replaced with TransEx zero values so no motion is applied that frame.
        if (TimeManager.TimeDeltaTime > 0.00001f)
        {
            DeltaMove = anim.deltaPosition;
            DeltaRot = anim.deltaRotation;
        }
        else
        {
            DeltaMove = TransEx.V3Zero;
            DeltaRot = TransEx.RotZero;
        }
        CurPos = tf.position;
        // Overwritten every call from the animator, so a value set in the inspector does not
        // persist.
        MatchTarget = anim.isMatchingTarget;
    }
}
