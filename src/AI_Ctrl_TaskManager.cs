/*
 * Routes task requests for an NPC controller either to the handler for its state (fear, fighting,
 * freedom) or to the simple-task handler, and manages leaving states. SetTask first checks the
 * vehicle, life and irresistible-force conditions, then TrySwitchState exits the old state and
 * sets currState before StartStateTask dispatches on the new currState. ExitState notifies the
 * matching handler, and ApplyExitOrder may then clear currState and, for ExitToRelevant, re-enter
 * the controller's relevant state and task through SetTask. Init must run first, because the other
 * methods read the stored controller and only SetTask checks it for null.
 */
using UnityEngine;

public class AI_Ctrl_TaskManager
{
	private NPC_HumanAI_Controller controller;

	private AI_NPC_States savedState;

	private int savedTask;

	private bool useSimpleTask;

	public void Init(NPC_HumanAI_Controller npcController)
	{
		controller = npcController;
	}

	/// <summary>
	/// Clears the force flags and both states without calling any handler's exit code.
	/// </summary>
	public void Reset()
	{
		controller.irresistibleForce = false;
		controller.irresistibleForceActive = false;
		controller.currState = AI_NPC_States.NullState;
		controller.nextState = AI_NPC_States.NullState;
	}

	public void SetTask(AI_NPC_States state, int task, bool force)
	{
		// The request is dropped silently before Init and while the character is in a vehicle.
		if (controller == null)
		{
			return;
		}
		if (controller.character.GetCarControl.CharInVehicle)
		{
			return;
		}
		// irresistibleForce is stored before the early returns below, so even a refused request
		// overwrites it.
		controller.irresistibleForce = force;
		bool canStart = true;
		useSimpleTask = false;
		// A NullState request keeps the current state and sends the task to the simple-task
		// handler instead.
		if (state == AI_NPC_States.NullState)
		{
			useSimpleTask = true;
		}
		// Without force, a dead NPC or one under an active irresistible force ignores the request.
		if (!force && !controller.character.LifeControl.isLived)
		{
			return;
		}
		if (!force && controller.irresistibleForceActive)
		{
			return;
		}
		if (state != AI_NPC_States.NullState)
		{
			canStart = TrySwitchState(state, force);
		}
		if (canStart)
		{
			StartStateTask(controller.currState, task, force, useSimpleTask);
		}
	}

	private bool TrySwitchState(AI_NPC_States state, bool force)
	{
		if (!controller.dict_States.ContainsKey(state))
		{
			UnityEngine.Debug.Log("State Say: Dict not Have it");
			return false;
		}
		// Enum order works as a priority: a state declared after currState replaces it only when
		// forced, while a state with an equal or earlier value switches whenever the dictionary
		// has it.
		if (state > controller.currState && !force)
		{
			return false;
		}
		// The old state's handler exits with task 0 and the default SwitchState order, which
		// leaves currState for the next line to set.
		controller.taskManager.ExitState(controller.currState);
		controller.currState = state;
		return true;
	}

	private void StartStateTask(AI_NPC_States state, int task, bool force, bool simpleTask)
	{
		if (simpleTask)
		{
			controller.simpleTaskHandler.SetSimpleTask(task, force);
			return;
		}
		// Any state without a case here starts no task.
		switch (state)
		{
		case AI_NPC_States.FearState:
			controller.fearHandler.StartTask(task, force);
			break;
		case AI_NPC_States.FightingState:
			controller.fightHandler.AddTaskFight(task, force);
			break;
		case AI_NPC_States.FreedomState:
			controller.freedomHandler.SetFreedomTask(task, force);
			break;
		}
	}

	public void ExitState(AI_NPC_States state, int task = 0, AI_NPC_ExitOrderTypo exitOrder = AI_NPC_ExitOrderTypo.SwitchState)
	{
		switch (state)
		{
		case AI_NPC_States.CurrentState:
			controller.simpleTaskHandler.InformOfExit(task, exitOrder);
			break;
		case AI_NPC_States.FearState:
			controller.fearHandler.ExitTask(task, exitOrder);
			break;
		case AI_NPC_States.FightingState:
			controller.fightHandler.EndTask(task, exitOrder);
			break;
		case AI_NPC_States.FreedomState:
			controller.freedomHandler.InformOfExit(task, exitOrder);
			break;
		}
		// Runs after the handler call, so the handler still sees the old currState.
		ApplyExitOrder(exitOrder);
	}

	private void ApplyExitOrder(AI_NPC_ExitOrderTypo exitOrder)
	{
		if (exitOrder == AI_NPC_ExitOrderTypo.ExitToRelevant)
		{
			controller.currState = AI_NPC_States.NullState;
			ExitToRelevant();
		}
		else if (exitOrder == AI_NPC_ExitOrderTypo.OnlyExit)
		{
			controller.currState = AI_NPC_States.NullState;
		}
	}

	public void ExitToRelevant(bool clearSimpleTasks = false)
	{
		if (clearSimpleTasks)
		{
			controller.simpleTaskHandler.Cancel();
		}
		// OnlyExit clears currState before the relevant state, task and force stored on the
		// controller are requested again.
		ExitState(controller.currState, 0, AI_NPC_ExitOrderTypo.OnlyExit);
		SetTask(controller.relevantState, controller.relevantTaskName, controller.relevantForce);
	}

	private System.Collections.IEnumerator WaitForceEnd()
	{
		while (controller.irresistibleForceActive)
		{
			yield return null;
		}
		UnityEngine.Debug.Log("Exit to Relevant Repeat");
	}

	public void RestartCurrentTask()
	{
		// This call is unforced, so it faces the same life, force and priority checks as any other
		// request.
		SetTask(controller.currState, controller.currTask, false);
	}
}
