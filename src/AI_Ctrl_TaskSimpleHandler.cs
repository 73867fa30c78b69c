/*
 * Routes one-shot NPC tasks, given as integer codes, to AI_Ctrl_TasksSimple and tracks them in the
 * controller's dict_SimpleTasks flags and currSimpleTask. ConnectController must run first: it
 * stores the controller and hands this handler to tasks, which reads ctrl.lines through it.
 * SetSimpleTask marks a task active and runs its action, and InformOfExit and Cancel clear the
 * flags again.
 */
using UnityEngine;

public class AI_Ctrl_TaskSimpleHandler
{
    public Transform lookTF;
    public Transform moveTF;

    private AI_NPC_States contextState;


    public NPC_HumanAI_Controller ctrl;
    public AI_Ctrl_TasksSimple tasks = new AI_Ctrl_TasksSimple();

    public void ConnectController(NPC_HumanAI_Controller _controller)
    {
        ctrl = _controller;
        tasks.GetHandler(this);
    }
    
    public void Cancel()
    {
        ctrl.currSimpleTask = AI_NPC_SimpleTasks.NullTask;
        ctrl.nextSimpleTask = AI_NPC_SimpleTasks.NullTask;

        lookTF = null;
        moveTF = null;

        // Walks every enum value but clears only keys already in the dictionary, so the set of
        // keys stays as it was.
        foreach (AI_NPC_SimpleTasks item in System.Enum.GetValues(typeof(AI_NPC_SimpleTasks)))
        {
            if (ctrl.dict_SimpleTasks.ContainsKey(item))
            {
                ctrl.dict_SimpleTasks[item] = false;
            }
            else
            {
                continue;
            }
        }
    }

    //На вход получает строчку из хендлера диалоговой системы
    public void SetSimpleTask(int nextTask, bool needLine)
    {
        // nextSimpleTask is written even for a code missing from the dictionary; the flag,
        // currSimpleTask and the action change only when the key is present.
        ctrl.nextSimpleTask = (AI_NPC_SimpleTasks)nextTask;


        if (ctrl.dict_SimpleTasks.ContainsKey(ctrl.nextSimpleTask))
        {

            ctrl.dict_SimpleTasks[(AI_NPC_SimpleTasks)nextTask] = true;

            ctrl.currSimpleTask = (AI_NPC_SimpleTasks)nextTask;
            //Сказать, какое задание выбрать
            switch (ctrl.nextSimpleTask)
            {
                case AI_NPC_SimpleTasks.TaskDeath:
                    tasks.OrderToDeath();
                    break;
                case AI_NPC_SimpleTasks.TaskLostLine:
                    tasks.Lost_Line();
                    break;
                case AI_NPC_SimpleTasks.TaskInverseLine:
                    tasks.InverseRotarion();
                    break;
                // TaskExitCar and NullTask only get their flag set and become current; no action
                // runs.
                case AI_NPC_SimpleTasks.TaskExitCar:
                    break;
                case AI_NPC_SimpleTasks.TaskCarPushMe:
                    tasks.PushWithCar();
                    break;
                case AI_NPC_SimpleTasks.NullTask:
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
        AI_NPC_SimpleTasks SState = (AI_NPC_SimpleTasks)task;

        //Выполнить завершающие действия при выключении задания

        switch (SState)
        {
            case AI_NPC_SimpleTasks.NullTask:
                Exit_Null(exit);
                break;

            default:
                break;

        }

        // Runs after the switch, so for NullTask Cancel has already cleared everything and these
        // two lines repeat that for this key.
        ctrl.dict_SimpleTasks[(AI_NPC_SimpleTasks)task] = false;
        ctrl.currSimpleTask = AI_NPC_SimpleTasks.NullTask;

    }
    

    void Exit_Null(AI_NPC_ExitOrderTypo exitOrder)
    {
        Cancel();

        
    }
}
