/*
 * Carries out the NPC's free-roaming behaviour: walking its route, idling, turning or looking
 * toward a target through IK.tl, talking, and for Devil NPCs a periodic check for someone to
 * fight. AI_Ctrl_TasksFreedomHandler calls GetHandler once, then dispatches scenarios here and
 * reports distance zones through WhereIamNow. Timed steps run as coroutines on the controller and
 * end by calling taskManager.SetTask or ExitToRelevant. The controller's npc_AI_IKSettings is
 * shared state: LookAtTarget sets it to LookAtTF, and DisableLookAtTF_IK sets it to Nothing, which
 * ends the look-at loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Ctrl_TasksFreedom
{

    private AI_Ctrl_TasksFreedomHandler FreedomStatus;
    private WalkerController line;
    /// <summary>
    /// Handle of the running fight-check loop; null means none runs, which StartCheckFighting tests
    /// before starting one.
    /// </summary>
    private Coroutine CVRP_checkFight;

    public void GetHandler(AI_Ctrl_TasksFreedomHandler _FreedomStatus)
    {
        FreedomStatus = _FreedomStatus;
        // line is read from ctrl.lines only here, so every movement method uses the value it had
        // when GetHandler ran.
        line = FreedomStatus.ctrl.lines;
    }

    //Base Methods

    public void Cancel()
    {
        // StopAllCoroutines ends every coroutine on the controller, not only those started here;
        // the handle is cleared so StartCheckFighting can start a new fight loop.
        FreedomStatus.ctrl.StopAllCoroutines();
        CVRP_checkFight = null;

        DisableLookAtTF_IK();
        
    }

    //Устанавливается четкое задание

    public void TransmitFreedomState(AI_NPC_FreedomScenario nextState)
    {
        FreedomStatus.ctrl.currFreedomTask = nextState;
        FreedomStatus.ctrl.currTask = (int)nextState;
    }

    void ResetLookAt()
    {
        DisableLookAtTF_IK();
    }

    //Корутины

    IEnumerator AfterTimeToCancel(float timeDelay, bool needLine)
    {
        // Waits timeDelay seconds of scaled game time, then asks the task manager to leave this
        // scenario for whatever is relevant.
        yield return new WaitForSeconds(timeDelay);
        FreedomStatus.ctrl.taskManager.ExitToRelevant(needLine);
        
    }


    IEnumerator CVL_AfterTimeNewState(AI_NPC_FreedomScenario type, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        FreedomStatus.ctrl.taskManager.SetTask(AI_NPC_States.FreedomState, (int)type, FreedomStatus.ctrl.relevantForce);
    }

    //---------




    //Корутина, которая поворачивает бота к таргету
    IEnumerator TargetLookAndAI_GO()
    {
        float counter = 0;

        if(FreedomStatus.freedomTargetTF == null)
        {
            FreedomStatus.freedomTargetTF = Player.CurrentObjectPlayerControl;
        }

        // counter sums frame times, so the NPC keeps turning for about 4 seconds, following a
        // target that moves.
        while (counter < 4)
        {
            // The point takes the NPC's own height, so LookAt only turns it around the vertical
            // axis and never tilts it.
            Vector3 targetPostition = new Vector3(FreedomStatus.freedomTargetTF.position.x, FreedomStatus.ctrl.CharTF.position.y, FreedomStatus.freedomTargetTF.position.z);

            FreedomStatus.ctrl.CharTF.LookAt(targetPostition);

            counter += Time.deltaTime;
            yield return null;
        }
    }
    
    //готовим почву для дальнейших действий
    public void WhereIamNow(AI_NPC_FreedomZones zone)
    {
        switch (zone)
        {
            case AI_NPC_FreedomZones.PersonalSpace:
                InPersonalSpace();
                break;
            case AI_NPC_FreedomZones.FreeSpace:
                InFreeSpace();
                break;
            default:
                break;
        }
    }


    void InPersonalSpace()
    {
        // Integer Range(0, 4) gives 0 to 3, so each roll passes 1 time in 4. Together:
        // SaySomething 1 in 16, LookAtTF 3 in 16, and no change 12 in 16 each time the NPC enters
        // personal space.
        int probability = UnityEngine.Random.Range(0, 4);
        if (probability == 0)
        {
            probability = UnityEngine.Random.Range(0, 4);

            if (probability == 0)
            {
                FreedomStatus.ctrl.taskManager.SetTask(AI_NPC_States.FreedomState, (int)AI_NPC_FreedomScenario.ScenarioSaySomething, false);
            }

            else if (probability > 0)
            {
                FreedomStatus.ctrl.taskManager.SetTask(AI_NPC_States.FreedomState, (int)AI_NPC_FreedomScenario.ScenarioLookAtTF, false);
            }

        }
    }

    void InFreeSpace()
    {
        // Leaving personal space drops the IK.tl look at once and, 2 seconds later, exits the
        // current scenario with needLine false.
        DisableLookAtTF_IK();

        FreedomStatus.ctrl.StartCoroutine(AfterTimeToCancel(2, false));
    }

    //----------------


    public void LookAtTarget(AI_NPC_FreedomScenario _type)
    {

        // The loop below runs until this setting becomes Nothing, so setting it here keeps that
        // loop alive.
        FreedomStatus.ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.LookAtTF;

        FreedomStatus.ctrl.StartCoroutine(CVL_LookAtTFWithIK());

    }

    IEnumerator CVL_LookAtTFWithIK()
    {
        
        while (true)
        {
            // Yields first, so the setting is checked one frame after start and then re-read every
            // frame.
            yield return null;

            if (FreedomStatus.ctrl.npc_AI_IKSettings == AI_NPC_IK_Settings.Nothing)
            {

                yield break;
            }



            if (FreedomStatus.freedomTargetTF == null)
            {
                FreedomStatus.freedomTargetTF = Player.CurrentObjectPlayerControl;
            }
            Vector3 targetDir = FreedomStatus.freedomTargetTF.position - FreedomStatus.ctrl.CharTF.position;
            float angle = Vector3.Angle(targetDir, FreedomStatus.ctrl.CharTF.forward);
            
            // Vector3.Angle lies between 0 and 180; up to 90 means the target is in the front
            // half, so a target straight to the side (90) is still tracked while one behind resets
            // IK.tl.
            if(angle <= 90)
            {
                FreedomStatus.ctrl.character.IK.tl.LookOn = true;
                FreedomStatus.ctrl.character.IK.tl.Target = FreedomStatus.freedomTargetTF;
                FreedomStatus.ctrl.character.IK.tl.Weight = 1f;
                FreedomStatus.ctrl.character.IK.tl.Clamp = 0.5f;
            }
            else if(angle > 90)
            {
                FreedomStatus.ctrl.character.IK.tl.Reset();
            }
            
        }
    }

    public void DisableLookAtTF_IK()
    {
        // Setting Nothing ends CVL_LookAtTFWithIK on its next frame; Reset clears IK.tl now
        // instead of waiting for that loop.
        FreedomStatus.ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
        FreedomStatus.ctrl.character.IK.tl.Reset();
    }


    //----------------


    //Стоять и говорить. Стоять, пока не закончится линия. Разворачиваться к таргету
    public void StopAndAfterSay(AI_NPC_FreedomScenario _type)
    {
        line.AI.TypeMove = TypeLinearMove.Idle;
        line.AI.Stop();

        FreedomStatus.ctrl.StartCoroutine(TargetLookAndAI_GO());
        // The say step fires after 1 second while the 4-second turn keeps running, so the NPC
        // talks as it finishes turning.
        FreedomStatus.ctrl.StartCoroutine(CVL_AfterTimeNewState(AI_NPC_FreedomScenario.ScenarioSaySomething, 1));

        TransmitFreedomState(_type);
    }
    //----------------


    //Просто болтать.
    public void SaySomething()
    {
        if (FreedomStatus.ctrl.npc_main.npc_AI_Behavior == AI_NPC_BehaviorTypes.Devil)
        {
            FreedomStatus.ctrl.npc_SoundController.PlaySayAgro();
        }
        else
        {
            // Range(0, 2) yields 0 or 1, so hello and question each play half the time.
            int randomNPC_Line = UnityEngine.Random.Range(0, 2);
            
            if(randomNPC_Line == 0)
            {
                FreedomStatus.ctrl.npc_SoundController.PlaySayHello();
            }
            else if(randomNPC_Line != 0)
            {
                FreedomStatus.ctrl.npc_SoundController.PlaySayQuestion();
            }
        }

        // Ends the scenario 3.5 seconds after the line starts, whichever line played.
        FreedomStatus.ctrl.StartCoroutine(AfterTimeToCancel(3.5f, false));
    }
    //----------------



    //Стоять, не двигаться, не болтать
    public void Idle(AI_NPC_FreedomScenario _type)
    {
        line.AI.Stop();
        line.AI.TypeMove = TypeLinearMove.Idle;

        TransmitFreedomState(_type);
    }

    //----------------


    //Стоять, не двигаться
    public void WalkDefault(AI_NPC_FreedomScenario _type)
    {
        line.AI.Stop();
        line.AI.TypeMove = TypeLinearMove.Idle;
        // Same as Idle except that LostLine also drops the NPC's route.
        line.LostLine();

        TransmitFreedomState(_type);
    }
    //----------------

    //Идти по маршруту
    public void Walk_onCity(AI_NPC_FreedomScenario _type)
    {
        ResetLookAt();

        line.AI.TypeMove = TypeLinearMove.Walk;
        line.AI.Resume();
        // Resume restarts the stopped agent, then the route positions are refreshed before the
        // scenario is recorded.
        line.UpdatePositions();

        TransmitFreedomState(_type);
    }
    //----------------


    public void StartCheckFighting()
    {
        // Only Devil NPCs check, and the null test keeps a second loop from starting while one
        // runs.
        if (FreedomStatus.ctrl.npc_main.npc_AI_Behavior == AI_NPC_BehaviorTypes.Devil && CVRP_checkFight == null)
        {
            CVRP_checkFight = FreedomStatus.ctrl.StartCoroutine(CheckFightingTarget());
        }
    }
    
    IEnumerator CheckFightingTarget()
    {
        while(true)
        {
            
            yield return new WaitForSeconds(10);

            // Range(0, 15) gives 0 to 14, so <= 2 passes for 3 values: a 1 in 5 chance every 10
            // seconds, within a radius of 9 units.
            int chanceAttack = UnityEngine.Random.Range(0, 15);

            if(chanceAttack <= 2)
            {
                Collider[] targetCols = Physics.OverlapSphere(FreedomStatus.ctrl.CharTF.position, 9);

                for (int i = 0; i < targetCols.Length; i++)
                {

                    GameObject _targetGO = targetCols[i].gameObject;

                    if (_targetGO.tag == "Player" || _targetGO.tag == "AI")
                    {
                        // Pushes the index past the end so the loop stops after this collider;
                        // only the first Player or AI match becomes the fight target.
                        i = targetCols.Length + 1;

                        FreedomStatus.ctrl.fightHandler.targetTF = _targetGO.transform;

                        Debug.Log(_targetGO);

                        FreedomStatus.ctrl.taskManager.SetTask(AI_NPC_States.FightingState, (int)AI_NPC_FightScenario.ScenarioFight, false);
                    }
                }
            }
        }
       
    }

    //Играем минимальный сценарий
    public void PushWithTarget(AI_NPC_FreedomScenario _type)
    {
        ResetLookAt();

        // Half the time the NPC shouts an aggressive line; either way it stops and exits after 2
        // seconds.
        int chancePushing = UnityEngine.Random.Range(0, 2);

        if (chancePushing == 0)
        {
            FreedomStatus.ctrl.npc_SoundController.PlaySayAgro();
        }

        line.AI.TypeMove = TypeLinearMove.Idle;
        line.AI.Stop();
        FreedomStatus.ctrl.StartCoroutine(AfterTimeToCancel(2, false));

        TransmitFreedomState(_type);
    }

}
