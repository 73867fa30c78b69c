using System;
using UnityEngine;

/// <summary>
/// Zone that reports the player, or the vehicle he drives, coming in and going out. One object at
/// a time is tracked (see TriggerElement).
/// </summary>
public class TriggerZone : TriggerElement, IContactEnter
{
    public event Action Enter;
    /// <summary>
    /// Enter with the object that came in.
    /// </summary>
    public event Action<GameObject> EnterSender;
    public event Action Exit;

    public Transform TF
    {
        get { return transform; }
    }

    /// <summary>
    /// The conditions hold from the start, whatever Awake a subclass declares.
    /// </summary>
    public TriggerZone()
    {
        Conditions = ConditionsPredicates.AAAAAAAAAAAAAAxj;
    }

    private void Awake()
    {
        InitAwake();
    }

    protected virtual void InitAwake()
    {
    }

    /// <summary>
    /// Switching the zone off also ends what is inside it.
    /// </summary>
    public void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    /// <summary>
    /// Forgets the object inside, as if it had left.
    /// </summary>
    public void UseExit()
    {
        State = TriggerZoneState.Exit;

        if (!IgnoreMessage)
        {
            ExitFromTrigger();
        }
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Enter != null)
        {
            Enter();
        }

        if (EnterSender != null)
        {
            EnterSender(sender);
        }
    }

    protected override void ExitFromTrigger()
    {
        if (Exit != null)
        {
            Exit();
        }
    }
}
