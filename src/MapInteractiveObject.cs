/*
 * A trigger zone with an ObjectType and ID; on entry it calls
 * ControllerEnterToBuilding.I.ShowUserMessage, passing AnalyticMessage, which sends an
 * open-building event named by Type.
 */
using UnityEngine;


public class MapInteractiveObject : TriggerZone
{
    public ObjectType Type;
    public int ID;

    protected void Awake()
    {        
        Enter+=EnterToZone;
    }

    void AnalyticMessage()
    {
            AnalyticMessages.AnalyticsOpenBuilding(Type.ToString());
    }

    protected virtual void EnterToZone()
    {
            if(ControllerEnterToBuilding.I)
            {
                ControllerEnterToBuilding.I.ShowUserMessage(Type, ID, AnalyticMessage);
            }            
    }
}
