using System;
using UnityEngine;

/// <summary>
/// The brain of a human NPC: holds the state and task of each handler (freedom, fear, fight and
/// simple tasks), switches between them through taskManager, and turns the hits it takes or sees
/// nearby into fear and aggression points.
/// </summary>
public class NPC_HumanAI_Controller : NPC_HumanAI_Base
{
    [NonSerialized] public CharacterInfo character;
    [NonSerialized] public Transform CharTF;
    [NonSerialized] public WalkerController lines;
    [NonSerialized] public CharacterSoundControl npc_SoundController;

    [NonSerialized] public AI_Ctrl_TaskManager taskManager = new AI_Ctrl_TaskManager();
    [NonSerialized] public AI_Ctrl_TaskSimpleHandler simpleTaskHandler = new AI_Ctrl_TaskSimpleHandler();
    [NonSerialized] public AI_Ctrl_TasksFreedomHandler freedomHandler = new AI_Ctrl_TasksFreedomHandler();
    [NonSerialized] public AI_Ctrl_TasksFearHandler fearHandler = new AI_Ctrl_TasksFearHandler();
    [NonSerialized] public AI_Ctrl_TasksFightHandler fightHandler;

    public AI_NPC_States currState = AI_NPC_States.NullState;
    public AI_NPC_States nextState = AI_NPC_States.NullState;
    public int currTask;

    public AI_NPC_FreedomScenario currFreedomTask, nextFreedomTask, setFreedomTask;
    public AI_NPC_FearScenario currFearTask, nextFearTask, setFearTask;
    public AI_NPC_FightScenario currFightTask, nextFightTask, setFightTask;
    public AI_NPC_SimpleTasks currSimpleTask = AI_NPC_SimpleTasks.NullTask, nextSimpleTask = AI_NPC_SimpleTasks.NullTask;

    /// <summary>
    /// The task the NPC goes back to once a fear, fight or simple task ends: walking the city.
    /// </summary>
    public AI_NPC_States relevantState = AI_NPC_States.FreedomState;
    public int relevantTaskName = (int)AI_NPC_FreedomScenario.ScenarioWalkOnCity;
    public bool relevantForce;

    /// <summary>
    /// While irresistibleForceActive is set (death, a push by a car) only forced tasks are taken.
    /// </summary>
    public bool irresistibleForce;
    public bool irresistibleForceActive;
    public bool pushCar;
    public bool debugON;

    public bool haveWeapon;
    public WeaponsKinds npcWeapon;
    public AI_NPC_IK_Settings npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;

    /// <summary>
    /// Squared radius in which hits and deaths of others are heard, the fear handler's safe radius.
    /// </summary>
    const float HearSqrDistance = 2800f;

    protected override void Awake()
    {
        base.Awake();
        character = GetComponent<CharacterInfo>();
        CharTF = transform;
        lines = GetComponent<WalkerController>();
        npc_SoundController = GetComponent<CharacterSoundControl>();

        // The handlers cache lines, so it is found first.
        taskManager.Init(this);
        simpleTaskHandler.ConnectController(this);
        freedomHandler.ConnectController(this);
        fearHandler.Init(this);
        fightHandler = new AI_Ctrl_TasksFightHandler(this);
    }

    void OnEnable()
    {
        Healther.GlobalTakenDamage += OnSomeoneDamaged;
        Healther.GlobalDeath += OnSomeoneDied;
    }

    void OnDisable()
    {
        Healther.GlobalTakenDamage -= OnSomeoneDamaged;
        Healther.GlobalDeath -= OnSomeoneDied;
    }

    /// <summary>
    /// Clears every handler and starts the relevant task; a walker calls it on each activation.
    /// A fight begun before (a cop spawned into a chase, before his Start) is stopped, so its gun
    /// goes back and the next fight draws it through the character's weapon binding.
    /// </summary>
    public void StartCollerdIsCop()
    {
        fightHandler.fightCtrl.NPC_AI_StopControl();
        fightHandler.ResetFight();
        fearHandler.Reset();
        freedomHandler.Cancel();
        simpleTaskHandler.Cancel();
        taskManager.Reset();
        taskManager.SetTask(relevantState, relevantTaskName, relevantForce);
    }

    /// <summary>
    /// Back on foot after a vehicle: the walker line and the relevant task resume.
    /// </summary>
    public void AAAAAAAAAAAAAAAAAAAAbbr()
    {
        lines.enabled = true;
        taskManager.SetTask(relevantState, relevantTaskName, relevantForce);
    }

    /// <summary>
    /// Own hits give fear and aggression by the damage taken; hits heard nearby give a little of
    /// both, and the attacker becomes the danger to run from.
    /// </summary>
    void OnSomeoneDamaged(object sender, DamageArgs e)
    {
        Healther healther = sender as Healther;
        if (healther == null || character.LifeControl == null || !character.LifeControl.isLived)
        {
            return;
        }

        if (healther == character.LifeControl)
        {
            SetDanger(e.Owner);
            fearHandler.points.takeDamage = e.ReceiverDmg;
            fearHandler.points.AddPoint(AI_NPC_FearPoints.Fear_TakeDamage, AI_NPC_FearPoints.Fear_TakeDamage);
            fightHandler.points.takeDamage = e.ReceiverDmg;
            fightHandler.points.AddPoint(AI_NPC_AgroPoints.Agro_FirstDMG);
            fightHandler.points.AddPoint(AI_NPC_AgroPoints.Agro_TakeDMG);
        }
        else if (IsNear(healther.transform))
        {
            SetDanger(e.Owner);
            fearHandler.points.AddPoint(AI_NPC_FearPoints.Fear_ShootsRandomPlus, AI_NPC_FearPoints.Fear_ShootsRandomPlus);
            fightHandler.points.AddPoint(AI_NPC_AgroPoints.Agro_HearsShoot);
        }
    }

    /// <summary>
    /// Own death runs the death task; a death nearby spreads panic.
    /// </summary>
    void OnSomeoneDied(object sender, DamageArgs e)
    {
        Healther healther = sender as Healther;
        if (healther == null || character.LifeControl == null)
        {
            return;
        }

        if (healther == character.LifeControl)
        {
            taskManager.SetTask(AI_NPC_States.NullState, (int)AI_NPC_SimpleTasks.TaskDeath, true);
        }
        else if (character.LifeControl.isLived && IsNear(healther.transform))
        {
            SetDanger(e.Owner);
            fearHandler.points.AddPoint(AI_NPC_FearPoints.Fear_MassivePanic, AI_NPC_FearPoints.Fear_MassivePanic);
        }
    }

    bool IsNear(Transform other)
    {
        return (other.position - CharTF.position).sqrMagnitude < HearSqrDistance;
    }

    void SetDanger(IOwner owner)
    {
        if (owner != null && owner.GameObj != null)
        {
            fearHandler.dangerTF = owner.GameObj.transform;
        }
    }
}
