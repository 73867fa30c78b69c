/*
 * Runs an NPC's fear reactions. It can stand still and scream, run along the walker's line away
 * from the danger, or leave the line and run straight away from it. SetHandler must come first,
 * because every method uses the handler's controller and the walker it caches. Each reaction sets
 * animation, sound and movement, starts a coroutine on the controller, and records the scenario in
 * currFearTask and currTask. The scream reaction later switches itself to the line run.
 * RandomIfFeared picks one of the three reactions.
 */
using UnityEngine;
using System.Collections;

public class AI_Ctrl_TasksFear {
	private AI_Ctrl_TasksFearHandler handler;
	private WalkerController ctrlWalker;
    private Coroutine posRunCor;
    private Coroutine runningCor;
	
	public void SetHandler(AI_Ctrl_TasksFearHandler setHandler)
	{
		handler = setHandler;
        // Read once here, so a later change to handler.ctrl.lines is not picked up.
        ctrlWalker = handler.ctrl.lines;
	}
	
	public void IdleState()
	{
        ctrlWalker.AI.TypeMove = TypeLinearMove.Idle;
        ctrlWalker.AI.Stop();
        // Stops every coroutine started on the controller, not only the ones this class starts.
        handler.ctrl.StopAllCoroutines();
	}

    public void SetCurrFearScenario(AI_NPC_FearScenario setScenario)
    {
        handler.ctrl.currFearTask = setScenario;
        // Stores the enum's integer value. AI_Ctrl_FearPoints compares currTask with 1 to tell
        // whether fear task 1 is already running.
        handler.ctrl.currTask = (int)setScenario;
    }

	private void SetAnimFeared()
    {
        handler.ctrl.character.Anim.CrossFadeInFixedTime(AnimHashes.MoveStates[0,1], 0.5f, 0); //0,1     
    }

    /// <summary>
    /// Checks the running direction once per second until it is stopped.
    /// </summary>
    IEnumerator UpdatePosRun()
    {
        while(true)
            {
                yield return new WaitForSeconds(1.0f);
                UpdatePosRunning();
            }
    }

    private IEnumerator PerformTask(AI_NPC_FearScenario typo, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        SetAnimFeared();

        // Runs after the delay and asks for the fear state, passing the scenario's integer as the
        // task.
        handler.ctrl.taskManager.SetTask(AI_NPC_States.FearState, (int)typo, handler.ctrl.relevantForce);
    }

    public void UpdatePosRunning()
    {
        if(handler == null || handler.dangerTF == null || handler.ctrl.CharTF == null)
        {
            return;
        }

        Vector3 vec = handler.dangerTF.position - handler.ctrl.CharTF.position;
        // An angle under 70 degrees means the NPC faces the danger, so its direction along the
        // line is flipped. Danger straight ahead gives 0 degrees and flips the direction; danger
        // behind gives 180 degrees and keeps it.
        float a = Vector3.Angle(vec, handler.ctrl.CharTF.forward);

        if(a < 70)
        {
            ctrlWalker.Info.inverseDirection = !ctrlWalker.Info.inverseDirection;
            ctrlWalker.ForwardWalking();
        }
    }

    public void FearAndLineRunStart(AI_NPC_FearScenario setScenario)
    {
        if(handler.dangerTF == null)
        {
            // With no danger source given, the player's current controlled object becomes the
            // danger source.
            handler.dangerTF = Player.CurrentObjectPlayerControl;
        }

        SetAnimFeared();
        handler.ctrl.npc_SoundController.PlayFearSound();

        // Called before Resume, so the NPC already heads away when it starts running.
        UpdatePosRunning();

        ctrlWalker.AI.TypeMove = TypeLinearMove.Run;
        ctrlWalker.AI.Resume();
		
        // Stops the earlier loop first. Two loops would each flip inverseDirection, and their
        // flips could cancel out.
        if(posRunCor != null)
        {
            handler.ctrl.StopCoroutine(posRunCor);
        }
        posRunCor = handler.ctrl.StartCoroutine(UpdatePosRun());

        SetCurrFearScenario(setScenario);
    }

    public void FearAndLineRunEnd()
    {
        if(posRunCor != null)
        {
            handler.ctrl.StopCoroutine(posRunCor);
            posRunCor = null;
        }
        ctrlWalker.AI.Stop();
    }

    public void FearAndNotLineRunStart(AI_NPC_FearScenario setScenario)
    {
        SetAnimFeared();
        handler.ctrl.npc_SoundController.PlayFearSound();

        ctrlWalker.AI.TypeMove = TypeLinearMove.Run;
        ctrlWalker.AI.Resume();
		
        if(runningCor != null)
        {
            handler.ctrl.StopCoroutine(runningCor);
        }
        runningCor = handler.ctrl.StartCoroutine(UpdateRunning());

        SetCurrFearScenario(setScenario);
    }

    IEnumerator UpdateRunning()
    {
        while(true)
            {
                yield return new WaitForSeconds(0.2f);

                if(handler != null)
                {
                    if(handler.ctrl != null && handler.ctrl.CharTF != null && handler.dangerTF != null)
                    {
                        // Targets a point far along the line from the danger through the NPC. With
                        // the danger 2 m behind, the target is 960 m ahead. It is only set while
                        // the agent is on the NavMesh.
                        Vector3 setPos = handler.ctrl.CharTF.position + (handler.ctrl.CharTF.position - handler.dangerTF.position) * 480.0f;
                        if(ctrlWalker.AI.Agent.isOnNavMesh)
                        {
                            ctrlWalker.AI.Agent.SetDestination(setPos);
                        }
                    }
                }
            }
    }

    public void VocalAndWalkingStop(AI_NPC_FearScenario setScenario)
    {
        ctrlWalker.AI.TypeMove = TypeLinearMove.Idle;
        ctrlWalker.AI.Stop();
        handler.ctrl.npc_SoundController.PlayFearTarget();

        // The int Random.Range(0, 2) picks index 0 or 1.
        handler.ctrl.character.Anim.CrossFadeInFixedTime(AnimHashes.FearStates[Random.Range(0, 2)], 1.0f, 0); //0,1     

        // This coroutine is not stored, so only StopAllCoroutines cancels it. After 2.8 to 4.2
        // seconds it switches the NPC to the line run.
        handler.ctrl.StartCoroutine(PerformTask(AI_NPC_FearScenario.ScenarioFearAndLineRun, Random.Range(2.8f, 4.2f)));

        SetCurrFearScenario(setScenario);
    }

    public void RandomIfFeared()
    {
        // rnd is 0 to 9. Values 0 to 3 (40%) scream, 4 to 7 (40%) run along the line, and 8 to 9
        // (20%) run off the line.
        int rnd = Random.Range(0, 10);
        if(rnd < 4)
        {
            VocalAndWalkingStop(AI_NPC_FearScenario.ScenarioFearStopAndScream);
        }

        if(rnd >= 4 && rnd < 8)
        {
            FearAndLineRunStart(AI_NPC_FearScenario.ScenarioFearAndLineRun);
        }

        if(rnd >= 8)
        {
            FearAndNotLineRunStart(AI_NPC_FearScenario.ScenarioFearAndNotLineRun);
        }
    }
}
