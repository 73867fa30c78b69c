/*
 * Tallies an NPC's fear points and asks the task manager to enter the fear state once the total
 * reaches a threshold chosen from the NPC's behavior. SetHandler must be called before ResetPoints
 * or AddPoint, because both read the handler's controller. ResetPoints zeroes the total, picks the
 * threshold and clears every flag in the controller's dict_FearPoints. AddPoint adds a fixed or
 * random amount for each event kind. Low HP, massive panic, on-target and vehicle theft set their
 * flag, so they count once until the next reset; damage, random shooting and the custom amount can
 * repeat.
 */
using UnityEngine;

public class AI_Ctrl_FearPoints
{
	private AI_Ctrl_TasksFearHandler handler;
    public int fearCurrentLevel = 0;
    public int fearSomething;

    /// <summary>
    /// Threshold for entering fear. If the behavior matches none of the three cases, it keeps its
    /// earlier value, which is 0 on a new object.
    /// </summary>
    private int fearLevel;
    private const int FEAR_AGRESSIVE = 100;
    private const int FEAR_NEUTRAL = 50;
    private const int FEAR_COWARDLY = 25;
    private const int FEAR_LOWHP = 51;
    private const int FEAR_MASSIVEPANIC = 50;
    private const int FEAR_ONTARGET = 26;
    private const int FEAR_STEALVECHINCLE = 26;

    /// <summary>
    /// Set by the caller before it reports Fear_TakeDamage.
    /// </summary>
    public int takeDamage;

    public void SetHandler(AI_Ctrl_TasksFearHandler setHandler)
    {
        handler = setHandler;
    }

    public void ResetPoints()
    {
        fearCurrentLevel = 0;

        switch(handler.ctrl.npc_main.npc_AI_Behavior)
        {
            case NPC_AI_MBehavior.Aggresive:
                fearLevel = FEAR_AGRESSIVE;
            break;
            case NPC_AI_MBehavior.Neutral:
                fearLevel = FEAR_NEUTRAL;
            break;
            case NPC_AI_MBehavior.Cowardly:
                fearLevel = FEAR_COWARDLY;
            break;
            default:
            break;
        }
        
        foreach(AI_NPC_FearPoints enumValue in System.Enum.GetValues(typeof(AI_NPC_FearPoints)))
        {
            if(handler.ctrl.dict_FearPoints.ContainsKey(enumValue))
            {
                handler.ctrl.dict_FearPoints[enumValue] = false;
            }
        }
    }

    /// <summary>
    /// Only the first argument picks the amount. The second only switches the call off when it is
    /// Fear_Never. A pointFear that has no key in dict_FearPoints is ignored.
    /// </summary>
    public void AddPoint(AI_NPC_FearPoints pointFear, AI_NPC_FearPoints fearEnumValue)
    {
        //will return because value is in turned off
        if(fearEnumValue == AI_NPC_FearPoints.Fear_Never)
        {
            return;
        }

        if(handler == null || !handler.ctrl.dict_FearPoints.ContainsKey(pointFear))
        {
            return;
        } 

        //if current point used just not use it
        if(handler.ctrl.dict_FearPoints[pointFear])
        {
            return;
        }

        switch(pointFear)
        {
            case AI_NPC_FearPoints.Fear_TakeDamage:
                // Integer halving plus 0 to 2, since the int Random.Range excludes its maximum:
                // takeDamage 25 gives 12 + 0..2 = 12 to 14.
                fearCurrentLevel += takeDamage/2 + UnityEngine.Random.Range(0, 3);
            break;        
            case AI_NPC_FearPoints.Fear_LowHP:
                fearCurrentLevel += FEAR_LOWHP;
                handler.ctrl.dict_FearPoints[pointFear] = true;
            break;
            case AI_NPC_FearPoints.Fear_MassivePanic:
                // Gives 50 + 0..99 = 50 to 149. This alone reaches the neutral and cowardly
                // thresholds, and the aggressive one when the random part is 50 or more.
                fearCurrentLevel += FEAR_MASSIVEPANIC + UnityEngine.Random.Range(0, FEAR_AGRESSIVE);
                handler.ctrl.dict_FearPoints[pointFear] = true;
            break;
            case AI_NPC_FearPoints.Fear_OnTarget:
                fearCurrentLevel += FEAR_ONTARGET;
                handler.ctrl.dict_FearPoints[pointFear] = true;
            break;
            case AI_NPC_FearPoints.Fear_StealVehicle:
                fearCurrentLevel += FEAR_STEALVECHINCLE + UnityEngine.Random.Range(0, 30);
                handler.ctrl.dict_FearPoints[pointFear] = true;
            break;
            case AI_NPC_FearPoints.Fear_ShootsRandomPlus:
                fearCurrentLevel += UnityEngine.Random.Range(0, 3);
            break;
            case AI_NPC_FearPoints.Fear_Something:
                fearCurrentLevel += fearSomething;
            break;
            default:
            break;
        }

        // No request is made while the NPC is already in the fear state with task 1. Panic and
        // on-target request task 4, and every other kind requests task 1.
        if(fearCurrentLevel >= fearLevel)
        {
            if(handler.ctrl.currState == AI_NPC_States.FearState && handler.ctrl.currTask == 1)
            {
                return;
            }

            if(pointFear == AI_NPC_FearPoints.Fear_MassivePanic || pointFear == AI_NPC_FearPoints.Fear_OnTarget)
            {
                handler.ctrl.taskManager.SetTask(AI_NPC_States.FearState, 4, false);
            }
            else
            {
                handler.ctrl.taskManager.SetTask(AI_NPC_States.FearState, 1, false);
            }
        }
    }
}
