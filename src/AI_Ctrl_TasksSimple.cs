/*
 * Holds the actions for one-shot NPC tasks chosen by AI_Ctrl_TaskSimpleHandler; GetHandler stores
 * that handler and takes its controller's lines as the route used here.
 */
using UnityEngine;

public class AI_Ctrl_TasksSimple
{
    private AI_Ctrl_TaskSimpleHandler SimpleHandler;
    private WalkerController line;

    public void GetHandler(AI_Ctrl_TaskSimpleHandler _SimpleHandler)
    {
        SimpleHandler = _SimpleHandler;
        line = SimpleHandler.ctrl.lines;
    }


    public void OrderToDeath()
    {
        SimpleHandler.ctrl.npc_SoundController.PlayDeadSound();

        SimpleHandler.ctrl.irresistibleForceActive = true;
    }


    public void PushWithCar()
    {
        SimpleHandler.ctrl.npc_SoundController.PlayPushSound();

        // Sets the same force flag as OrderToDeath, plus pushCar.
        SimpleHandler.ctrl.irresistibleForceActive = true;
        SimpleHandler.ctrl.pushCar = true;
    }


    public void InverseRotarion()
    {
        // Toggles the route direction, then refreshes the route positions with the flag already
        // flipped.
        line.Info.inverseDirection = !line.Info.inverseDirection;

        line.UpdatePositions();
    }

    /// <summary>
    /// ИИ потерял свою линию
    /// </summary>
    public void Lost_Line()
    {

        line.LostLine();


    }

    
}
