/*
 * Drives an NPC's fear behaviour. StartTask checks the scenario against the controller's
 * dictionary, restarts a per-frame zone check, and hands the scenario to the fear task set. The
 * zone check measures the squared distance from the NPC to dangerTF, which defaults to the
 * player's current object. When the NPC moves from the danger zone into the safe zone, it asks the
 * task manager to leave FearState with ExitToRelevant. Exiting with scenario Null makes the NPC
 * walk again and calls Reset, which restarts the loop and clears the fear task state.
 */
using System.Collections;
using UnityEngine;

public class AI_Ctrl_TasksFearHandler
{
	public NPC_HumanAI_Controller ctrl;

	private Coroutine zoneCheckCoroutine;

	private AI_NPC_FearZones currentZone;

	private float sqrDistance;

	private int lastZoneIndex;

	private int zoneIndex;

	/// <summary>
	/// This is a squared threshold, so the zone radius is its square root, about 52.9 units.
	/// </summary>
	private const float SafeSqrDistance = 2800f;

	private AI_NPC_States ownState = AI_NPC_States.FearState;

	public AI_Ctrl_FearPoints points = new AI_Ctrl_FearPoints();

	public AI_Ctrl_TasksFear tasks = new AI_Ctrl_TasksFear();

	public Transform dangerTF;

	public void Init(NPC_HumanAI_Controller controller)
	{
		ctrl = controller;
		points.SetHandler(this);
		tasks.SetHandler(this);
	}

	public void Reset()
	{
		if (zoneCheckCoroutine != null)
		{
			ctrl.StopCoroutine(zoneCheckCoroutine);
		}
		zoneCheckCoroutine = ctrl.StartCoroutine(CheckZoneLoop());
		ctrl.currFearTask = AI_NPC_FearScenario.Null;
		ctrl.nextFearTask = AI_NPC_FearScenario.Null;
		currentZone = AI_NPC_FearZones.DangerZone;
		dangerTF = null;
		points.ResetPoints();
		tasks.IdleState();
	}

	public void StartTask(int task, bool force)
	{
		// nextFearTask is written even when the scenario is missing from the dictionary, while
		// setFearTask changes only after the check.
		ctrl.nextFearTask = (AI_NPC_FearScenario)task;
		if (!ctrl.dict_FearTasks.ContainsKey(ctrl.nextFearTask))
		{
			UnityEngine.Debug.Log("Словарь не содержит этого");
			return;
		}
		ctrl.setFearTask = (AI_NPC_FearScenario)task;
		// Stopping the old loop first keeps only one zone loop running per handler.
		if (zoneCheckCoroutine != null)
		{
			ctrl.StopCoroutine(zoneCheckCoroutine);
		}
		zoneCheckCoroutine = ctrl.StartCoroutine(CheckZoneLoop());
		switch (ctrl.setFearTask)
		{
		case AI_NPC_FearScenario.ScenarioFearAndLineRun:
			tasks.FearAndLineRunStart(ctrl.setFearTask);
			break;
		case AI_NPC_FearScenario.ScenarioFearAndNotLineRun:
			tasks.FearAndNotLineRunStart(ctrl.setFearTask);
			break;
		case AI_NPC_FearScenario.ScenarioFearStopAndScream:
			tasks.VocalAndWalkingStop(ctrl.setFearTask);
			break;
		case AI_NPC_FearScenario.ScenarioRandomFear:
			tasks.RandomIfFeared();
			break;
		}
	}

	public void ExitTask(int task, AI_NPC_ExitOrderTypo exitOrder)
	{
		// Only Null and ScenarioFearAndLineRun have exit work; every other scenario just clears
		// currFearTask.
		switch ((AI_NPC_FearScenario)task)
		{
		case AI_NPC_FearScenario.Null:
			ReturnToWalk(exitOrder);
			break;
		case AI_NPC_FearScenario.ScenarioFearAndLineRun:
			tasks.FearAndLineRunEnd();
			break;
		}
		ctrl.currFearTask = AI_NPC_FearScenario.Null;
	}

	private void ReturnToWalk(AI_NPC_ExitOrderTypo exitOrder)
	{
		ctrl.character.MoveControl.Input.TypeMove[1] = 1;
		ctrl.character.Anim.CrossFadeInFixedTime(AnimHashes.MoveStates[0, 1], 0.5f, 0);
		// Reset also restarts the zone loop, so zones are still watched after the NPC returns to
		// walking.
		Reset();
	}

	private IEnumerator CheckZoneLoop()
	{
		while (true)
		{
			// Each check waits one frame first, so the first check comes one frame after start;
			// the loop ends only when it is stopped.
			yield return null;
			CheckZone();
		}
	}

	private void CheckZone()
	{
		if (dangerTF == null)
		{
			dangerTF = Player.CurrentObjectPlayerControl;
		}
		Vector3 position = dangerTF.position;
		float x = position.x;
		float y = position.y;
		float z = position.z;
		Vector3 position2 = ctrl.CharTF.position;
		// Squared distance avoids a square root: an NPC 60 units away gives 3600, which is at or
		// above 2800, so it is in the safe zone.
		sqrDistance = (position2.x - x) * (position2.x - x) + (position2.y - y) * (position2.y - y) + (position2.z - z) * (position2.z - z);
		if (sqrDistance < 2800f)
		{
			currentZone = AI_NPC_FearZones.DangerZone;
			zoneIndex = 0;
		}
		if (sqrDistance >= 2800f)
		{
			currentZone = AI_NPC_FearZones.SafeZone;
			zoneIndex = 1;
		}
		// Acts only on a change; lastZoneIndex starts at 0, so a first check in the danger zone
		// does nothing and a first check in the safe zone triggers the exit.
		if (zoneIndex != lastZoneIndex)
		{
			lastZoneIndex = zoneIndex;
			if (currentZone == AI_NPC_FearZones.SafeZone)
			{
				// Entering the danger zone does nothing here; only leaving it ends FearState and
				// restores the relevant task.
				ctrl.taskManager.ExitState(ownState, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
			}
		}
	}
}
