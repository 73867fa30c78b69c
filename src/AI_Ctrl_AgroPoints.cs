using UnityEngine;

/// <summary>
/// Accumulates aggression points for an armed NPC and adds FightingState once the total reaches the
/// temperament threshold.
/// </summary>
public class AI_Ctrl_AgroPoints 
{
    private AI_Ctrl_TasksFightHandler handler;
    public int agroCurrentLevel = 0;
    public int agroSomething;

    private int agroLevel;
    private const int AGRO_AGRESSIVE = 25; //even just caught target we find him
    private const int AGRO_NEUTRAL = 35; //if caught target we need some points or we made him
    private const int AGRO_COWARDLY = 100; //this impossible for cowardly
    private const int AGRO_STEALVECHINCLE = 26;
    private const int AG_PUSHHIM = 5;
    private const int AG_HEARSHOOT = 15;

    public int takeDamage;

    public AI_Ctrl_AgroPoints(AI_Ctrl_TasksFightHandler set)
    {
        handler = set;
    }
 
    public void ResetPoints()
    {
        agroCurrentLevel = 0;

        // Any other behavior keeps the previous threshold.
        switch(handler.ctrl.npc_main.npc_AI_Behavior)
        {
            case NPC_AI_MBehavior.Aggresive:
                agroLevel = AGRO_AGRESSIVE;
            break;
            case NPC_AI_MBehavior.Neutral:
                agroLevel = AGRO_NEUTRAL;
            break;
            case NPC_AI_MBehavior.Cowardly:
                agroLevel = AGRO_COWARDLY;
            break;
            default:
            break;
        }
        
        foreach(AI_NPC_AgroPoints enumValue in System.Enum.GetValues(typeof(AI_NPC_AgroPoints)))
        {
            if(handler.ctrl.dict_AgroPoints.ContainsKey(enumValue))
            {
                handler.ctrl.dict_AgroPoints[enumValue] = false;
            }
        }
    }

    public void AddPoint(AI_NPC_AgroPoints pointAgro)
    {
        if(handler == null || handler.ctrl == null || handler.ctrl.dict_AgroPoints == null)
        {
            return;
        }

        // Unarmed NPCs never gain aggression.
        if(!handler.ctrl.haveWeapon)
        {
            return;
        }

        // Indexing a key absent from dict_AgroPoints throws, and the exception ends the call
        // without any state change.
        try
        {
        switch(pointAgro)
        {
            case AI_NPC_AgroPoints.Agro_FirstDMG: //If we recived first dmg from player - up agro level, do it once and forever
                if(!handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_FirstDMG])
                {
                    // Adds 15 to 24, just below the aggressive threshold of 25 on its own.
                    agroCurrentLevel += AG_HEARSHOOT + UnityEngine.Random.Range(0, 10);
                    handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_FirstDMG] = true;
                }
            break;
            case AI_NPC_AgroPoints.Agro_TakeDMG: //Add plus agro каждый раз когда мы получили дамаг
                // Integer halving: 7 damage adds 3.
                agroCurrentLevel += takeDamage/2;
            break;
            case AI_NPC_AgroPoints.Agro_HearsShoot: //Если услышали выстрел - добавить агрессию
                if(!handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_HearsShoot])
                {
                    agroCurrentLevel += 5;
                    handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_HearsShoot] = true;
                }
                else
                {
                    // Later shots only matter for aggressive NPCs: a 30% chance to add 0 to 4.
                    if(handler.ctrl.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive)
                    {
                        int rnd = UnityEngine.Random.Range(0, 10);
                        if(rnd >= 7)
                        {
                            agroCurrentLevel += UnityEngine.Random.Range(0, 5);
                        }
                    }
                }
            break;
            case AI_NPC_AgroPoints.Agro_PushHim: //Если выпихнули таргета - добавить агру (для НПС со слабой устойчивостью к психам - cowardly - не нужно добавлять)
            //push to target into him, small or average agro up
                if(handler.ctrl.npc_main.npc_AI_Behavior != NPC_AI_MBehavior.Cowardly)
                {
                    agroCurrentLevel += AG_PUSHHIM + UnityEngine.Random.Range(0, 10);
                }
            break;        
            case AI_NPC_AgroPoints.Agro_StealVenchile: //Если таргет угнал тачку
                // Adds 26 to 55, enough alone for aggressive and neutral NPCs but never for
                // cowardly ones at 100.
                agroCurrentLevel += AGRO_STEALVECHINCLE + UnityEngine.Random.Range(0, 30);
            break;
            
            case AI_NPC_AgroPoints.Agro_Something:
                agroCurrentLevel += agroSomething;            
            break;
            default:
            break;
        }

        if(agroCurrentLevel >= agroLevel)
        {
            // FightingState is not added again while the NPC is already fighting.
            if(handler.ctrl.currState != AI_NPC_States.FightingState)
            {
                handler.ctrl.taskManager.SetTask(AI_NPC_States.FightingState, 1, false);
            }
        }
        } catch
        {
        }
    }
}
