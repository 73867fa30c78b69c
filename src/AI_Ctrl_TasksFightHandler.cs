/*
 * Holds one NPC's fight state. It builds the fight tasks, agro points and fight controller and
 * links each of them back to itself, and keeps a per-frame coroutine that tracks the target.
 * ResetFight restarts that coroutine, clears the controller's current, set and next fight
 * scenarios, resets points and tasks, and drops the target. AddTaskFight accepts a scenario only
 * when dict_FightTasks contains it. When the target goes missing or inactive, UpdateTarget asks
 * the task manager to leave the fighting state.
 */
using UnityEngine;
using System.Collections;

public class AI_Ctrl_TasksFightHandler
{
    public NPC_HumanAI_Controller ctrl;
    public AI_Ctrl_TasksFight tasks = new AI_Ctrl_TasksFight();
    public AI_Ctrl_AgroPoints points;
    public NPC_AI_FightController fightCtrl = new NPC_AI_FightController();
    /// <summary>
    /// Handle of the running TargetUpdate. Each start stops the previous one first, so only one
    /// tracking loop runs at a time.
    /// </summary>
    public Coroutine updCor;

    private CTargetHandler target = new CTargetHandler();

    /// <summary>
    /// Target transform
    /// </summary>
    /// <value>The target.</value>
    public Transform targetTF
    {
        get
        {
            return target.Target;
        }
        set
        {
            target.Target = value;
        }
    }

    public float targetDist;
    private AI_NPC_States relevantState = AI_NPC_States.FightingState;

    public AI_Ctrl_TasksFightHandler(NPC_HumanAI_Controller setController)
    {
        // ctrl must be set first, because tasks.SetHandler reads ctrl.lines.
        ctrl = setController;
        tasks.SetHandler(this);
        points = new AI_Ctrl_AgroPoints(this);
        fightCtrl.NPC_AI_GetHandler(this);
    }
//------------------------
    public void ResetFight()
    {
        if(updCor != null)
        {
            ctrl.StopCoroutine(updCor);
        }
        updCor = ctrl.StartCoroutine(TargetUpdate());

        ctrl.currFightTask = AI_NPC_FightScenario.Null;  //clean now curr
        ctrl.setFightTask = AI_NPC_FightScenario.Null; //clean task for set
        ctrl.nextFightTask = AI_NPC_FightScenario.Null; //clean task which will be used after setted
        points.ResetPoints();
        tasks.ResetTasks();
        // TargetUpdate waits a frame before its first check. If no target is set by then, it asks
        // to exit the fighting state.
        targetTF = null;
    }

    public void AddTaskFight(int setTask, bool fightRelevant)
    {
        //if not t this scenario not exist
        ctrl.nextFightTask = (AI_NPC_FightScenario)setTask;
        if(!ctrl.dict_FightTasks.ContainsKey(ctrl.nextFightTask))
        {
            return;
        }

        ctrl.setFightTask = (AI_NPC_FightScenario)setTask;

        if(updCor != null)
        {
            ctrl.StopCoroutine(updCor);
        }
        updCor = ctrl.StartCoroutine(TargetUpdate());

        // Only ScenarioFight starts fighting. Any other accepted scenario just restarts target
        // tracking.
        switch(ctrl.setFightTask)
        {
            case AI_NPC_FightScenario.ScenarioFight:
                tasks.PerformFight(ctrl.setFightTask);
            break;
        }
    }

    /// <summary>
    /// A Null scenario runs the full exit. Any other scenario only clears currFightTask.
    /// </summary>
    public void EndTask(int typo ,AI_NPC_ExitOrderTypo orderTypo)
    {
        switch((AI_NPC_FightScenario)typo)
        {
            case AI_NPC_FightScenario.Null:
                OnExitScenario(orderTypo);
            break;

            case AI_NPC_FightScenario.ScenarioFight:
            break;
        }

        if((AI_NPC_FightScenario)typo != AI_NPC_FightScenario.Null)
        {
            ctrl.currFightTask = AI_NPC_FightScenario.Null;
        }
    }

    void OnExitScenario(AI_NPC_ExitOrderTypo orderExit)
    {
        fightCtrl.NPC_AI_StopControl();
        tasks.walker.IgnoreWalking = false;
        tasks.walker.AI.TypeMove = TypeLinearMove.Idle;
        tasks.walker.AI.Stop();
        // This also restarts TargetUpdate, which asks to exit a frame later because ResetFight
        // clears the target.
        ResetFight();
    }

    public IEnumerator TargetUpdate()
    {
        while(true)
        {
            yield return null;
            UpdateTarget();
        }
    }

    private void UpdateTarget()
    {
        Transform targetTransform = targetTF;

        if(targetTransform == null || !targetTransform.gameObject.activeSelf)
        {
            ctrl.taskManager.ExitState(AI_NPC_States.FightingState, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
            return;
        }

        var targetPos = targetTransform.position;
        var npcPos = ctrl.CharTF.position;

        // Squared distance with no square root: a target 3 m away along x gives 9. Thresholds
        // compared with it must be squared too.
        targetDist = (npcPos.x - targetPos.x)*(npcPos.x - targetPos.x)
            + (npcPos.y - targetPos.y)*(npcPos.y - targetPos.y)
            + (npcPos.z - targetPos.z)*(npcPos.z - targetPos.z);          
    }

    /// <summary>
    /// Stores the target transform that was set. A target tagged "Player" (the hero, or the car he
    /// drives) stands for the player, so the getter then returns what the player controls now.
    /// </summary>
    class CTargetHandler
    {
        private Transform targetTransform;
        /// <summary>
        /// Taken from the tag when the target is set and not checked again.
        /// </summary>
        private bool targetIsPlayer;

        public Transform Target
        {
            get
            {
                if(targetTransform == null)
                {
                    return null;
                }
                // For a player target, the stored transform only serves the null check, and the
                // getter follows whatever the player controls now.
                return targetIsPlayer ? Player.CurrentObjectPlayerControl : targetTransform;
            }

            set
            {
                if(value == null)
                {
                    // targetIsPlayer keeps its old value, but the getter returns null before
                    // reading it.
                    this.targetTransform = null;
                }
                else
                {
                    this.targetTransform = value;
                    this.targetIsPlayer = value.CompareTag("Player");
                }
            }
        }
    }
}   
