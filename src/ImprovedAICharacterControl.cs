/*
 * Drives a ThirdPersonCharacter from a NavMeshAgent. Each Update turns one of three inputs into
 * movement for the character: a look target, a rotation target, or the agent's desired velocity.
 * After that it applies the animation move. A small state machine decides which input is fed.
 * Stop, Resume and SetReachTarget change the state only when it differs, and each raises its own
 * event. Targets are either static positions sent to the agent once, or dynamic transforms whose
 * positions are sent again each frame while resumed. In NonePositionControl mode the agent does
 * not move the transform; instead its nextPosition is pulled back to the character each frame.
 * Awake resolves moveControl and configures the agent; Active, Update and the target setters
 * depend on both.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public sealed class ImprovedAICharacterControl : MonoBehaviour
{
    /// <summary>
    /// Filled by InitializeValues; its TF is the origin for rotation-target directions and the
    /// position that SetSensor syncs the agent to.
    /// </summary>
    public class DefaultObjectComponents
    {
        public Transform TF;
        public GameObject GO;
    }

    public enum AIStateControl
    {
        NoActive,
        Stopped,
        Resumed,
        ReachedTarget
    }

    public enum TypeAITarget
    {
        Dynamic,
        Static
    }
    public enum TypeAITransformControl
    {
        NonePositionControl,
        PositionControl
    }

    [SerializeField, HideInInspector] public NavMeshAgent Agent;

    [SerializeField, HideInInspector] public CharacterInfo Character;

    /// <summary>
    /// Read only in the ReachedTarget state with a dynamic target; when false, the target is
    /// dropped once it is reached.
    /// </summary>
    public bool HuntTarget = true; // Преследует ли цель

    /// <summary>
    /// Compared against a squared distance, so it stores a squared value. SetStoppingDistance keeps
    /// it at least StoppingDistance squared; with a stopping distance of 0.5 the floor is 0.25.
    /// </summary>
    [SerializeField]
    private float SquareDistanceForHuntTarget = 2f; //Дистанция при которой будет преследовать цель
    [SerializeField]
    private float StoppingDistance = 0.5f; //Дистанция при которой бот достигает цели

    public bool autoStopDisable;

    /// <summary>
    /// When true, Awake registers this GameObject in aiObject; otherwise InitializeValues must be
    /// called before aiObject.TF is read by rotation targets or SetSensor.
    /// </summary>
    [SerializeField]
    private bool thisGameObject = true;

    private ThirdPersonCharacter moveControl;

    public TypeAITarget AITypeTarget;
    public TypeLinearMove TypeMove;
    public TypeAITransformControl AITypeControl;

    public AIStateControl State = AIStateControl.NoActive;
    
    private Transform target;
    private Transform lookTarget;
    private Vector3 targPos;
    private Vector3 lastTargPos;

    /// <summary>
    /// Compared with the squared movement of the target since the previous frame. With 0.25,
    /// SetDestination runs only on frames where the target moved more than 0.5 units.
    /// </summary>
    [Tooltip(
        "Хак для оптимизации, значит переменной указывает на то,через какую разницу между предыдущим и текущим положением цели делать перерасчет SetDestination (<=0) - отключен, (>0) - включен. Определять в квадрате дистанции.")]
    public float HackToOptimize = -1f;

    private bool lookAtTarget;
    /// <summary>
    /// Threshold for the squared euler-angle gap at which a look target counts as faced; it is
    /// reset to epsRotate whenever the look target changes.
    /// </summary>
    private float curRotateEps;

    private bool IsActive;

    private Transform rotTarget;

    private Quaternion rotTargetValue;
    
    /// <summary>
    /// Counts re-initialisations that failed to put the agent on the NavMesh; after 5, checks drop
    /// to one every 0.5 seconds, timed by prevTimeForCheckOnNavMesh.
    /// </summary>
    private int countCheckOnNavMesh;
    private float prevTimeForCheckOnNavMesh;
    
    [SerializeField]
    private bool isLog;
    private bool m_ActiveCheckAgentOnNavmesh = true;

    public event Action WasStopped;
    public event Action WasReachedTarget;
    public event Action WasResumed;
    public event Action IsLookTargetAsSignal;
    public event Action WasActive;
    public event Action WasDeactive;

    /// <summary>
    /// Scales the agent radius by the mean of the x and z local scale; radius 0.5 with scale
    /// (2,1,4) gives 0.5 * 3 = 1.5.
    /// </summary>
    public float GetCorrectAgentRadius { get { return Agent.radius * ((transform.localScale.x + transform.localScale.z) * 0.5f); } }
    public bool ReachTarget { get { return Agent != null ? State == AIStateControl.ReachedTarget : false; } }

    private const float epsStopDistance = .01f; //Минимальный радиус до которого будет идти бот
    private const float acceleration = 0; //Ускорение бота, отключаем так как у нас анимация разгона
    private const float epsSqrDistanceForHunt = .1f; //Минимальный радиус до которого будет идти бот, когда он преследует цель
    /// <summary>
    /// Squared sum of euler-angle differences, in degrees, below which a look rotation is complete.
    /// </summary>
    private const float epsRotate = 1f;
    /// <summary>
    /// Squared horizontal-plus-vertical gap, 10 units, beyond which SetSensor warps the agent; the
    /// next constant is a squared height gap of 0.5 units.
    /// </summary>
    private const float defaultWarpAI = 100f;
    private const float defaultWarpAIForHeight = .25f;
    private const float agent_accel = 0f;
    private const float agent_speed = 1f;
    private const float agent_angular = 360f; //Отключаем вращение, так как управляем данным параметром сами
    
    private DefaultObjectComponents aiObject = new DefaultObjectComponents();

    /// <summary>
    /// Values below epsStopDistance are clamped, so 0.001 becomes 0.01. The hunt threshold is then
    /// raised so that a target standing at the stopping distance is not at once treated as
    /// departed.
    /// </summary>
    public void SetStoppingDistance(float newStoppingDistance)
    {
        StoppingDistance = newStoppingDistance < epsStopDistance ? epsStopDistance : newStoppingDistance;
        Agent.stoppingDistance = StoppingDistance;
        
        float stopSQR = StoppingDistance * StoppingDistance;
        if (SquareDistanceForHuntTarget < stopSQR)
        {
            SquareDistanceForHuntTarget = stopSQR;
        }
    }

    /// <summary>
    /// Takes a plain distance and stores its square, floored at epsSqrDistanceForHunt: 2 becomes 4,
    /// and 0.2 gives 0.04, which is raised to 0.1.
    /// </summary>
    public void SetSquareDistanceForHuntTarget(float newValue)
    {
        SquareDistanceForHuntTarget = newValue * newValue < epsSqrDistanceForHunt ? epsSqrDistanceForHunt : newValue * newValue;
    }
    
    /// <summary>
    /// Moves the transform and warps the agent to the same point, so the two stay in step in either
    /// control mode.
    /// </summary>
    public void SetPosition(Vector3 newPosition)
    {
        Character.TF.position = newPosition;
        Agent.Warp(newPosition);
    }

    /// <summary>
    /// Deactivating sets NoActive directly, so WasStopped is not raised; activating enters Stopped,
    /// so movement starts only after a target or destination is given.
    /// </summary>
    public void Active(bool state)
    {
        IsActive = state;
        
        if(!IsActive)
        {
            target = null;
            SetLookTarget(null);
            // Halting the agent is skipped when it is off the NavMesh, where NavMeshAgent reports
            // an error for this call.
            if (Agent.isOnNavMesh)
            {
                Agent.isStopped = true;
            }
            State = AIStateControl.NoActive;
            // Movement input is zeroed so the character does not keep the last frame's motion
            // while Update skips steering.
            moveControl.Input.LinearMove = 0;
            moveControl.Input.MoveDir = TransEx.V3Zero;
            moveControl.Input.DeltaMove = TransEx.V3Zero;
            
            if (WasDeactive != null) 
                WasDeactive();
        }
        else
        {
            State = AIStateControl.Stopped;
            moveControl.Input.TypeMove[1] = 1;
            if (WasActive != null) 
                WasActive();
        }
    }


/// <summary>
/// Called from Awake after moveControl is resolved; it resets the NavMesh check counters and
/// configures the agent for the chosen control mode.
/// </summary>
private void Init()
{
    SetDefaultVariable();
    
    m_ActiveCheckAgentOnNavmesh = true;
    
	Agent.updateRotation = false;
	Agent.updatePosition = (AITypeControl == TypeAITransformControl.PositionControl);
	// Pushes the serialized stopping distance into the agent and enforces the hunt-threshold
	// floor.
	SetStoppingDistance(StoppingDistance);

	//Отключаем поворот, так как вращаемся мы сами + отключаем ускорение и движение самим агентом, сделано для оптимизации
	if (AITypeControl == TypeAITransformControl.NonePositionControl)
	{
		Agent.updatePosition = false;
		Agent.speed = agent_speed;
		Agent.acceleration = agent_accel;
		Agent.angularSpeed = agent_angular;
	}
	else
	{
		Agent.updatePosition = true;
	}

	// Starts in Stopped, so Update feeds zero movement until a target arrives.
	State = AIStateControl.Stopped;

	target = null;
	SetLookTarget(null);
}

private bool CheckNoActiveState
{
    get
    {
	    return State == AIStateControl.NoActive;
    }
}

public Transform RotateTarget{get{return rotTarget;}set{rotTarget = value;}}

public Transform GetTarget { get { return target; } }

/// <summary>
/// A null target stops the bot. A static target's position is captured once, so later moves of that
/// transform are ignored. A dynamic target is stored and read again each Update. Both kinds resume.
/// </summary>
public void SetTarget(Transform newTarget)
{
    if (newTarget == null)
    {
	    target = null;
	    Stop();
	    return;
    }
    
	if (AITypeTarget == TypeAITarget.Static)
	{
		targPos = newTarget.position;

		if (Agent.isOnNavMesh)
		{
			Agent.SetDestination(targPos);
		}
	}
	else if (AITypeTarget == TypeAITarget.Dynamic)
	{
		target = newTarget;		
	}

	Resume();
}

/// <summary>
/// Also switches to Static mode, so any stored dynamic target is no longer followed.
/// </summary>
public void SetDestination(Vector3 newTarget)
{
	AITypeTarget = TypeAITarget.Static;
	targPos = newTarget;

	if (Agent.isOnNavMesh)
	{
		Agent.SetDestination(targPos);
	}

	Resume();
}

/// <summary>
/// The state guard makes repeated calls raise WasStopped only once.
/// </summary>
public void Stop()
{
	if (State != AIStateControl.Stopped)
	{
		State = AIStateControl.Stopped;
		if (Agent.isOnNavMesh)
		{
			Agent.isStopped = true;
		}
		if (WasStopped != null)
			WasStopped();
	}
}

public void Resume()
{
	if (State != AIStateControl.Resumed)
	{
		State = AIStateControl.Resumed;
		if (Agent.isOnNavMesh)
		{
			Agent.isStopped = false;
		}
		if (WasResumed != null)
			WasResumed();
	}
}

/// <summary>
/// Clears the agent's path. For a dynamic target, the Resumed branch sets a new destination on the
/// next Update after a Resume.
/// </summary>
private void SetReachTarget()
{
	if (State != AIStateControl.ReachedTarget)
	{
		State = AIStateControl.ReachedTarget;
		if (Agent.isOnNavMesh)
		{
			Agent.isStopped = false;
			Agent.ResetPath();
		}
		if(WasReachedTarget != null)
			WasReachedTarget();
	}
}

/// <summary>
/// While a look target is set, Update only turns the character in place and skips path following.
/// Passing the current look target again returns early, so curRotateEps is not reset.
/// </summary>
public void SetLookTarget(Transform newLookTarget)
{
    if (newLookTarget == null)
    {
	    if (lookAtTarget)
	    {
		    lookAtTarget = false;
		    lookTarget = null;
		    curRotateEps = epsRotate;
	    }
    }
    else
    {
	    if (lookTarget == newLookTarget)
		    return;
	    
	    lookAtTarget = true;
	    lookTarget = newLookTarget;
        curRotateEps = epsRotate;
    }
}

/// <summary>
/// Predicts whether this frame's step, DeltaMove, reaches the target. If it does, the remaining
/// offset is written into DeltaMove's x and z so the step lands on the target. A zero horizontal
/// speed returns false, and Update then falls back to remainingDistance.
/// </summary>
private bool CheckReachedTarget(Vector3 newTargetAtPosition)
{
	InputThirdCharacter input = moveControl.Input;

	float radiusPrX = newTargetAtPosition.x - input.CurPos.x;
	float radiusPrY = newTargetAtPosition.y - input.CurPos.y;
	float radiusPrZ = newTargetAtPosition.z - input.CurPos.z;

	float sqrSpeed = input.DeltaMove.x * input.DeltaMove.x + input.DeltaMove.z * input.DeltaMove.z;	//Скорость сущности

	if (sqrSpeed > 0)
	{
		float speedTargetX = input.DeltaMove.x;
		float speedTargetY = input.DeltaMove.y;
		float speedTargetZ = input.DeltaMove.z;
		
		float fromTargetX = -radiusPrX;
		float fromTargetY = -radiusPrY;
		float fromTargetZ = -radiusPrZ;
		
		float dot = fromTargetX * speedTargetX + fromTargetY * speedTargetY + fromTargetZ * speedTargetZ;
		float negInvSqrSpeed = -1.0f / sqrSpeed;
		// time is the projection of the target onto the step, scaled so 0 is the current position
		// and 1 is the end of the step. With CurPos (0,0,0), DeltaMove (1,0,0) and target
		// (0.6,0,0.2), dot is -0.6 and time is 0.6.
		float time = dot * negInvSqrSpeed;


		if (time >= 0 && time <= 1)
		{
			Vector3 newVector3 = Vector3.zero;

			newVector3.x = newTargetAtPosition.x - (input.CurPos.x + time * speedTargetX);
			newVector3.z = newTargetAtPosition.z - (input.CurPos.z + time * speedTargetZ);

			// Continuing the example, the closest point is (0.6,0,0) and the offset squared is
			// 0.04, which is less than sqrSpeed 1, so DeltaMove becomes (0.6, 0.2) in x and z.
			if (newVector3.x * newVector3.x + newVector3.z * newVector3.z < sqrSpeed) 
			{ 
				input.DeltaMove.x = radiusPrX;
				input.DeltaMove.z = radiusPrZ;
				return true;
			}
		}
		
		// Fallback when the target lies outside the step segment: it counts as reached within one
		// step's length, or within about 0.32 units, the square root of 0.1.
		float sqrDirection = radiusPrX * radiusPrX + radiusPrZ * radiusPrZ + radiusPrY * radiusPrY; //Дистанция до цели

		if (sqrDirection < sqrSpeed || sqrDirection < epsSqrDistanceForHunt) //Если растояние до цели меньше то пытаемся точнее разобраться между скоростью и расстоянием.
		{
			input.DeltaMove.x = radiusPrX; //Обновляем значение скорости на растояние не доходя одного кадра для более аккуратного расчета положения цели
			input.DeltaMove.z = radiusPrZ;
			return true;
		}
	}
	return false;
} 
	

/// <summary>
/// InitializeValues runs before Init so aiObject is filled first. moveControl comes from
/// Character.MoveControl when that is set, else from this GameObject, so Character must be
/// assigned.
/// </summary>
private void Awake()
{
	if (thisGameObject)
	{
		InitializeValues(gameObject);
	}

	if (Character.MoveControl == null)
	{
		moveControl = GetComponent<ThirdPersonCharacter>();
	}
	else
	{
		moveControl = Character.MoveControl;
	}
		
	Init();
}

private void SetDefaultVariable()
{
	countCheckOnNavMesh = 0;
	prevTimeForCheckOnNavMesh = 0;
}
	
	
    public bool ActiveCheckAgentOnNavmesh
    {
        set { m_ActiveCheckAgentOnNavmesh = value; }
    }
    
    /// <summary>
    /// Disabling and re-enabling the agent makes Unity try to place it on the NavMesh again.
    /// </summary>
    void ReInitAI()
    {
        Agent.enabled = false;
        Agent.enabled = true;
        
        if(isLog)
            Debug.LogError("ReInitAI");
    }

	/// <summary>
	/// When the check is turned off, the counters are reset so checking restarts from the fast
	/// phase when it is turned back on.
	/// </summary>
	void CheckAgentOnNavmesh()
	{
		if (!m_ActiveCheckAgentOnNavmesh)
		{
			SetDefaultVariable();
			return;
		}
		
	    if (countCheckOnNavMesh < 5)
	    {
		    if (!Agent.isOnNavMesh)
            {
                ReInitAI();

                if (!Agent.isOnNavMesh)
                {
                    // Only failures are counted in this phase; a frame where the agent is already
                    // on the NavMesh leaves the counter unchanged.
                    countCheckOnNavMesh++;
                }
            }
	    }
	    else
	    {
            if (prevTimeForCheckOnNavMesh >= 0.5f)
            {
                prevTimeForCheckOnNavMesh = 0;
                if (!Agent.isOnNavMesh)
                {
                    ReInitAI();
                }

                if (Agent.isOnNavMesh)
                {
                    // Returning to the NavMesh sends checking back to the every-frame phase.
                    countCheckOnNavMesh = 0;
                }
            }
            else
            {
                prevTimeForCheckOnNavMesh += TimeManager.TimeDeltaTime;
            }
	    }
	}

    void Destroy()
    {

    }    

    public void InitializeValues(GameObject obj)
    {
        // A null object keeps the previously stored components.
        if (obj == null)
            return;

        aiObject.GO = obj;
		aiObject.TF = obj.transform;
    }


    private void Update()
    {
        CheckAgentOnNavmesh();
        
	    // NoActive skips all steering. Each other state writes moveControl.Input, calls
	    // UpdateCharacter and ApplyAnimationMove, and then handles the flags set below.
	    if (State != AIStateControl.NoActive)
	    {
		    bool isOnNavMeshPath = false;   //Дошли до захватчика?
		    bool isTargetEmpty = false;     //Цель пуста?
		    bool isTargetdepart = false;    //Цель далеко ушла и её нужно искать?
		    bool isTargetAtLookTarget = false; //Достигнут LookTarget
		    bool isTargetReached = false;         //Если нужно остановиться то отключаем передвижение
		
		    moveControl.Input.DampAnim = 0;
		    
		    bool isRotaTarget = (!(rotTarget == null));
		
		    // A look target takes priority over the Resumed, ReachedTarget and Stopped branches;
		    // LinearMove 0 turns the character without moving it.
		    if (lookTarget)
		    {
			    if (lookTarget == null)
			    {
				    SetLookTarget(null);
				    EditorDebugError.ErrorMore(GetType(), "LookTarget is null", false);
			    }
			    else
			    {
				    Vector3 lookTargetPos = lookTarget.position;
				    Vector3 curPos = Character.TF.position;

				    moveControl.Input.MoveDir.x = lookTargetPos.x - curPos.x; 
				    moveControl.Input.MoveDir.z = lookTargetPos.z - curPos.z;
				    moveControl.Input.LinearMove = 0;
				    moveControl.UpdateCharacter();

				    curPos = moveControl.Input.TargetRotate.eulerAngles;
				    lookTargetPos = moveControl.Input.CurRotate.eulerAngles;
				    
				    // Squared sum of the euler-angle differences; a gap of (0,0.8,0) gives 0.64,
				    // below the default threshold of 1, so the look target is cleared and
				    // IsLookTargetAsSignal fires.
				    curPos.x -= lookTargetPos.x;
				    curPos.y -= lookTargetPos.y; 
				    curPos.z -= lookTargetPos.z;

				    if (curPos.x * curPos.x + curPos.y * curPos.y + curPos.z * curPos.z < curRotateEps)
				    {
					    SetLookTarget(null);
					    isTargetAtLookTarget = isOnNavMeshPath = true;
				    }
			    }
		    }
		    else if (State == AIStateControl.Resumed)
		    {
			    // The agent only supplies a direction through desiredVelocity; speed comes from
			    // the TypeMove level given to the character.
			    moveControl.Input.LinearMove = (int)TypeMove;
			    moveControl.Input.MoveDir = Agent.desiredVelocity;
			    
			    if (!isRotaTarget)
			    {
				    moveControl.Input.RotDir = moveControl.Input.MoveDir;
			    }
			    else
			    {
				    moveControl.Input.RotDir = rotTarget.position - aiObject.TF.position;
			    }

			    moveControl.Input.DisableRotation = false;
			    moveControl.UpdateCharacter();

			    if (AITypeTarget == TypeAITarget.Dynamic)
			    {
				    if (target == null)
				    {
					    isTargetEmpty = isOnNavMeshPath = true;
				    }
				    else
				    {
					    // lastTargPos holds the previous frame's position, which HackToOptimize
					    // compares against.
					    lastTargPos = targPos;
					    targPos = target.position;
					    
					    if (HackToOptimize > 0)
					    {
						    if ((targPos.x - lastTargPos.x) * (targPos.x - lastTargPos.x) +
						         (targPos.y - lastTargPos.y) * (targPos.y - lastTargPos.y) +
						         (targPos.z - lastTargPos.z) * (targPos.z - lastTargPos.z) > HackToOptimize && Agent.isOnNavMesh)
						    {
							    Agent.SetDestination(targPos);
						    }
					    }
					    else if (Agent.isOnNavMesh)
					    {
						    Agent.SetDestination(targPos);
					    }
				    }
			    }

			    // Reaching is tested only once the agent has a finished path, so a pending path
			    // cannot count as arrival.
			    if (!isTargetEmpty && Agent.pathStatus != NavMeshPathStatus.PathInvalid)
			    {
				    if (Agent.hasPath && !Agent.pathPending)
				    {
					    // The step prediction is tried first; remainingDistance against
					    // StoppingDistance covers frames where the character is not moving.
					    if (CheckReachedTarget(Agent.pathEndPosition))
					    {
						    isOnNavMeshPath = isTargetReached = true;
					    }
					    else if (Agent.remainingDistance <= StoppingDistance)
					    {
						    isOnNavMeshPath = isTargetReached = true;
					    }
				    }
			    }
		    }
		    else if (State == AIStateControl.ReachedTarget)
		    {
			    // Stands still after arrival and can still turn toward the rotation target.
			    moveControl.Input.LinearMove = 0;
			    moveControl.Input.MoveDir = TransEx.V3Zero;
			    
			    if (isRotaTarget)
			    {
				    moveControl.Input.RotDir = rotTarget.position - aiObject.TF.position;
			    }
			    

				moveControl.UpdateCharacter();

			    #region!!!
			    //Проверка нужно ли искать новую цель, актуально для AITypeTarget.Dinamic
			   
			    if (HuntTarget && AITypeTarget == TypeAITarget.Dynamic && target!=null)
			    {
				    Vector3 targetPos = target.position;
				    if ((targetPos.x - moveControl.Input.CurPos.x) *
				        (targetPos.x - moveControl.Input.CurPos.x) +
				        (targetPos.y - moveControl.Input.CurPos.y) *
				        (targetPos.y - moveControl.Input.CurPos.y) +
				        (targetPos.z - moveControl.Input.CurPos.z) *
				        (targetPos.z - moveControl.Input.CurPos.z) >
				        SquareDistanceForHuntTarget)
				    {
					    isTargetdepart = isOnNavMeshPath = true;
				    }
			    }
			    else
			    {
				    //У бота были цели, мы их удаляем, но он сам завершит движение
				    target = null;
			    }

			    #endregion
		    }
		    else if (State == AIStateControl.Stopped)
		    {
			    moveControl.Input.LinearMove = 0;
			    moveControl.Input.MoveDir.x = 0;
			    moveControl.Input.MoveDir.y = 0;
			    moveControl.Input.MoveDir.z = 0;

			    if (isRotaTarget)
			    {
				    moveControl.Input.RotDir = rotTarget.position - aiObject.TF.position;
			    }
			    
			    moveControl.UpdateCharacter();
		    }

		    // Runs every active frame after the input above has been written.
		    moveControl.ApplyAnimationMove();

		    // In NonePositionControl the agent does not move the transform, so its simulated
		    // position is pulled back to the character.
		    if (AITypeControl == TypeAITransformControl.NonePositionControl)
		    {
			    SetSensor(aiObject.TF.position);
		    }

		    // Transitions are applied after movement, so the state a branch used stays fixed for
		    // the whole frame.
		    if (isOnNavMeshPath)
		    {
			    if (isTargetAtLookTarget)
			    {
				    if(IsLookTargetAsSignal != null)
					    IsLookTargetAsSignal();
			    }
			    
			    if (isTargetReached)
			    {
				    SetReachTarget();
			    }
			    
			    if (isTargetEmpty)
			    {
				    Stop();
			    }
			  
			    if (isTargetdepart)
			    {
				    Resume();
			    }
		    }
        }
	    else if (AITypeControl == TypeAITransformControl.NonePositionControl)
	    {
		    SetSensor(aiObject.TF.position);
		}
    }

    void SetSensor(Vector3 newPos)
    {
	    Vector3 position = Agent.nextPosition;

        position.x -= newPos.x;
        position.y -= newPos.y;
        position.z -= newPos.z;

        // A gap of (3,0.6,0) has a squared height of 0.36, which exceeds 0.25, so the agent is
        // warped instead of nudged.
        if (position.x * position.x + position.y * position.y + position.z * position.z > defaultWarpAI || position.y * position.y > defaultWarpAIForHeight)
        {
            //Перепозиционируем NavMeshAgent.nextPosition
            Agent.Warp(aiObject.TF.position);
        }
        else
        {
            Agent.nextPosition = newPos; //Перепозиционируем NavMeshAgent.nextPosition
        }
    }
}
