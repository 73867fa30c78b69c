/*
 * Carries out fight scenarios for the fight handler. ResetTasks stops the controller's coroutines
 * and returns the walker's AI to a static, stopped state with auto-stop enabled. PerformFight
 * makes the player the default target, starts the fight controller's mode and records the
 * scenario. The setSlap flag gates slapping: StartSlapping calls SlapNow when the target is close
 * and the flag is clear, then holds the flag for three seconds.
 */
using UnityEngine;
using System.Collections;

public class AI_Ctrl_TasksFight 
{
	private AI_Ctrl_TasksFightHandler handler;
	public WalkerController walker;
    private bool setSlap;
	
	public void SetHandler(AI_Ctrl_TasksFightHandler set)
	{
		handler = set;
        walker = handler.ctrl.lines;
	}

	public void ResetTasks()
	{
        handler.ctrl.StopAllCoroutines();
        walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Static;
        walker.IgnoreWalking = false;
        walker.AI.Stop();
        walker.AI.autoStopDisable = false;
        setSlap = false;
    }

    public void SetCurrFightScenario(AI_NPC_FightScenario setScenario)
    {
        handler.ctrl.currFightTask = setScenario;
        handler.ctrl.currTask = (int)setScenario;
    }

    public void PerformFight(AI_NPC_FightScenario setScenario)
    {
        {
            // A null target is replaced by the player's current controlled object.
            Transform targetTrans = handler.targetTF;
            if(targetTrans == null)
            {
                handler.targetTF = Player.CurrentObjectPlayerControl;
            }

            handler.fightCtrl.NPC_AI_GetFightMode();
            setSlap = true;
            SetCurrFightScenario(setScenario);   
        }
    }

    IEnumerator StartSlapping()
    {
        while(true)
        {
            yield return null;
            // targetDist is a squared distance, so 3.5 matches a real distance of about 1.87 m.
            if(handler.targetDist <= 3.5f && !setSlap)
            {
                setSlap = true;
                SlapNow();
            }

            // Holds setSlap for three seconds before clearing it, which allows at most one slap
            // per three seconds.
            while(setSlap)
            {
                yield return new WaitForSeconds(3.0f);
                setSlap = false;                
            }
        }
        
    }

    /// <summary>
    /// Leaves for the relevant state when the target is missing or tagged neither "Player" nor
    /// "AI". For the player without irresistible force, it searches the children, inactive ones
    /// included, for a CharacterInfo and logs and returns when there is none.
    /// </summary>
    void SlapNow()
    {
        var targetTransform = handler.targetTF;
        if(targetTransform == null)
        {
            handler.ctrl.taskManager.ExitToRelevant(true);
            return;
        }

        string tagTarget = targetTransform.gameObject.tag;
        if(tagTarget != "Player" && tagTarget != "AI")
        {
                handler.ctrl.taskManager.ExitToRelevant(true);
                return;
        }

        if(tagTarget == "Player" && !handler.ctrl.irresistibleForceActive)
        {
            var newChar = Player.CurrentObjectPlayerControl.
            GetComponentInChildren(typeof(CharacterInfo), true) as CharacterInfo;
            if(newChar == null)
            {
                Debug.Log("NPC: charnull");
                return;
            }
        }
    }
}
