/*
 * Base for a trigger zone that holds one object at a time. An entering collider is tested by
 * Conditions only while the zone is in Exit. A match becomes triggerObject, switches the zone to
 * Enter and calls EnterToTrigger; a miss calls WrongEnterFromTrigger. While the zone is in Enter,
 * a per-frame coroutine leaves the zone once triggerObject is destroyed or inactive. sendMessage
 * gates these subclass callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class TriggerElement : MonoBehaviour
{
    [SerializeField] private bool sendMessage = true;
    public bool IgnoreMessage
    {
        get { return !sendMessage; }
        set { sendMessage = !value; }
    }

    /// <summary>
    /// With no Conditions set, every enter and exit is ignored.
    /// </summary>
    protected Predicate<GameObject> Conditions;
    protected abstract void EnterToTrigger(GameObject sender);
    protected abstract void ExitFromTrigger();

    protected enum TriggerZoneState
    {
        Exit,
        Enter,
        Busy
    }

    /// <summary>
    /// Setting Exit or Busy stops the watch coroutine and drops triggerObject; Enter starts the
    /// coroutine only if none is running.
    /// </summary>
    protected TriggerZoneState State
    {
        set
        {
            state = value;

            if (value == TriggerZoneState.Exit || value == TriggerZoneState.Busy)
            {
                if (cor != null)
                {
                    StopCoroutine(cor);
                    cor = null;
                }

                triggerObject = null;
            }
            else if (value == TriggerZoneState.Enter && cor == null)
            {
                cor = StartCoroutine(CheckTriggerObject());
            }
        }
    }

    protected TriggerZoneState state;
    private Coroutine cor;
    private IEnumerator CheckTriggerObject()
    {
        while (true)
        {
            yield return null;

            if (triggerObject == null || !triggerObject.activeSelf)
            {
                OnExit();
            }
        }
    }

    /// <summary>
    /// OnExit runs here even if the zone was already in Exit, so ExitFromTrigger fires on every
    /// disable while messages are on. Busy then blocks new entries until OnEnable.
    /// </summary>
    private void OnDisable()
    {
        OnExit();
        State = TriggerZoneState.Busy;
    }

    private void OnEnable()
    {
        State = TriggerZoneState.Exit;
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (state != TriggerZoneState.Exit)
        {
            return;
        }

        OnEnter(other.gameObject);
    }

    private void OnTriggerExit(Collider other)
    {
        if (state != TriggerZoneState.Enter)
        {
            return;
        }

        if (Conditions == null)
        {
            return;
        }

        // Any exiting collider that satisfies Conditions ends the stay, not only triggerObject.
        if (Conditions(other.gameObject))
        {
            OnExit();
        }
    }

    private void OnExit()
    {
        State = TriggerZoneState.Exit;

        if (sendMessage)
        {
            ExitFromTrigger();
        }
    }

    protected GameObject triggerObject;
    private void OnEnter(GameObject go)
    {
        if (Conditions == null)
        {
            return;
        }

        if (Conditions(go))
        {
            triggerObject = go;
            
            State = TriggerZoneState.Enter;

            if (sendMessage)
            {
                EnterToTrigger(go);
            }
        }
        else
        {
            if (sendMessage)
            {
                WrongEnterFromTrigger(go);
            }
        }
    }

    protected virtual void WrongEnterFromTrigger(GameObject sender)
    {
    }
}
