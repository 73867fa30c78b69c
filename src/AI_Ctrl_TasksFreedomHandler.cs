/*
 * Keeps the NPC's free-roaming state in step with how close it is to its target and forwards
 * scenario codes to AI_Ctrl_TasksFreedom. A per-frame coroutine on the controller measures squared
 * distance to freedomTargetTF, or to the player when none is set, and calls WhereIamNow only when
 * the NPC crosses between free and personal space. SetFreedomTask accepts only codes present in
 * dict_FreedomTasks, restarts that coroutine and runs the matching scenario. Cancel and the Null
 * exit reset the state and restart it. ConnectController must run before any other call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Ctrl_TasksFreedomHandler
{
    public Transform freedomTargetTF;

    public NPC_HumanAI_Controller ctrl;
    public AI_Ctrl_TasksFreedom tasks = new AI_Ctrl_TasksFreedom();

    /// <summary>
    /// Handle of the distance loop; it is stopped before each restart so only one such loop runs.
    /// </summary>
    private Coroutine checkerDisatnceCorutine;
    private AI_NPC_States contextState = AI_NPC_States.FreedomState;
    private AI_NPC_FreedomZones personalZone;
    private float distance;
    /// <summary>
    /// Compared with a squared distance, so the border lies at sqrt(17), about 4.12 units: a target
    /// 4 units away gives 16 and counts as personal space, one 4.2 units away gives 17.64 and does
    /// not.
    /// </summary>
    private const float delayLine = 17f;

    private int changeFreeState;
    //0 == FreeSpace
    //1 == PersonalSpace
    private int _changeFreeState;

    public void ConnectController(NPC_HumanAI_Controller _controller)
    {
        ctrl = _controller;
        tasks.GetHandler(this);
    }

    public void Cancel()
    {
        if (checkerDisatnceCorutine != null)
        {
            ctrl.StopCoroutine(checkerDisatnceCorutine);
        }

        // StartCoroutine needs an active, enabled MonoBehaviour, so the loop is only restarted
        // when the controller is one.
        if (ctrl.isActiveAndEnabled)
        {
            checkerDisatnceCorutine = ctrl.StartCoroutine(CVL_checkerDistance());
        }


        ctrl.currFreedomTask = AI_NPC_FreedomScenario.Null;
        ctrl.nextFreedomTask = AI_NPC_FreedomScenario.Null;
        personalZone = AI_NPC_FreedomZones.FreeSpace;
        // With no target, Check_Distance falls back to the player.
        freedomTargetTF = null;
        
            
        
        tasks.Cancel();
    }

    //На вход получает строчку из хендлера диалоговой системы
	public void SetFreedomTask(int nextTask, bool needLine)
    {
        //взять себе задание, которое есть в словаре
        ctrl.nextFreedomTask = (AI_NPC_FreedomScenario)nextTask;


        if(ctrl.dict_FreedomTasks.ContainsKey(ctrl.nextFreedomTask))
        {
            
            // nextFreedomTask above changes even for unknown codes; setFreedomTask, the distance
            // loop and the scenario change only for codes in the dictionary.
            ctrl.setFreedomTask = (AI_NPC_FreedomScenario)nextTask;

            if (checkerDisatnceCorutine != null)
            {
                ctrl.StopCoroutine(checkerDisatnceCorutine);
            }

            if (ctrl.isActiveAndEnabled)
            {
                checkerDisatnceCorutine = ctrl.StartCoroutine(CVL_checkerDistance());
            }
            

            //Сказать, какое задание выбрать
            switch (ctrl.setFreedomTask)
            {
                case AI_NPC_FreedomScenario.ScenarioWalkOnCity:
                    tasks.Walk_onCity(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioLookAtTF:
                    tasks.LookAtTarget(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioStopAndAfterSay:
                    tasks.StopAndAfterSay(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioPushWithTarget:
                    tasks.PushWithTarget(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioSaySomething:
                    tasks.SaySomething();
                    break;
                case AI_NPC_FreedomScenario.ScenarioDefaulTask:
                    tasks.WalkDefault(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioIdle:
                    tasks.Idle(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.Null:
                    break;

                default:
                    break;

            }
        }
        else
        {
            Debug.Log("Словарь не содержит этого");
        }
    }

	public void InformOfExit(int task, AI_NPC_ExitOrderTypo exit)
    {
        AI_NPC_FreedomScenario FState = (AI_NPC_FreedomScenario)task;

        //Выполнить завершающие действия при выключении задания

        switch (FState)
        {
            case AI_NPC_FreedomScenario.Null:
                Exit_Null(exit);
                break;
            case AI_NPC_FreedomScenario.ScenarioWalkOnCity:
                break;
            case AI_NPC_FreedomScenario.ScenarioPushWithTarget:
                break;
            case AI_NPC_FreedomScenario.ScenarioLookAtTF:
                break;
            default:
                break;
        }

        // Every exit clears the current scenario; only Null also resets the handler.
        ctrl.currFreedomTask = AI_NPC_FreedomScenario.Null;

    }

    void Exit_Null(AI_NPC_ExitOrderTypo exitOrder)
    {
        // Setting Nothing before Cancel ends the look-at loop on its next frame.
        ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
        Cancel();
        

    }



    IEnumerator CVL_checkerDistance()
    {
        while(true)
        {
            // Yields before measuring, so the first check runs one frame after start.
            yield return null;

            Check_Distance();
        }
    }

    

    void Check_Distance()
    {
        //Если таргет не назначен, то искать только Player
        if(freedomTargetTF == null)
        {
            freedomTargetTF = Player.CurrentObjectPlayerControl;
        }

        distance = (ctrl.CharTF.position - freedomTargetTF.position).sqrMagnitude;

        if(distance >= delayLine)
        {
            personalZone = AI_NPC_FreedomZones.FreeSpace;
            changeFreeState = 0;
        }

        if(distance < delayLine)
        {
            personalZone = AI_NPC_FreedomZones.PersonalSpace;
            changeFreeState = 1;
        }

        if(changeFreeState != _changeFreeState)
        {
            _changeFreeState = changeFreeState;

            // The cast relies on the zone enum using 0 for FreeSpace and 1 for PersonalSpace, as
            // noted at the fields.
            AI_NPC_FreedomZones fz = (AI_NPC_FreedomZones)changeFreeState;
            tasks.WhereIamNow(fz);
        }

        
    }
}
