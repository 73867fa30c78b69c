/*
 * Drops a character's items when its life events report death, and can restore the default drop
 * list on resurrection. The drop list is built lazily from defaultDrop, either in Awake or on the
 * first DropItems access. SetLifeEvents must be called to attach the handlers and to supply the
 * drop position.
 */
using UnityEngine;
using System;

public class DropOnEvents : MonoBehaviour 
{
    private CharacterDropItems dropItems;
    private ILifeEvents2 lifeEvents;
    private Transform TF;

    [SerializeField]
    private bool canDrop;
    [SerializeField]
    private bool clearAfterDrop;
    [SerializeField]
    private bool dropOnDeath;
    [SerializeField]
    private bool defaultOnResurrect;

    [SerializeField]
    private CharacterDropInfo[] defaultDrop;

    private void Awake() 
    {
        if (dropItems == null)
            dropItems = new CharacterDropItems(defaultDrop, 5);
    }

    public CharacterDropItems DropItems 
    {
        get 
        {
            if (dropItems == null)
                Awake();

            return dropItems;
        }
    }

    public void SetLifeEvents(ILifeEvents2 ev, Transform tf) 
    {
        if (ev == null || tf == null) throw new NullReferenceException();
        TF = tf;
        lifeEvents = ev;
        SetEvents(dropOnDeath, defaultOnResurrect);
    }

    public void SetEvents(bool dropOnDeath = true, bool defaultOnResurrect = true) 
    {
        if (lifeEvents == null) return;

        // The serialized field decides whether the death handler is touched at all, and the
        // parameter decides whether it is added back. Removing before adding keeps repeated calls
        // from subscribing twice.
        if (this.dropOnDeath) 
        {
            lifeEvents.OnDeath -= DoDrop;
            if (dropOnDeath) 
            {
                lifeEvents.OnDeath += DoDrop;
            }
        }

        lifeEvents.OnResurrection -= ResetDropOnResurrection;
        if (defaultOnResurrect) 
        {
            lifeEvents.OnResurrection += ResetDropOnResurrection;
        }
    }

    public void ResetDrop() 
    {
        dropItems.RemoveAll();
        dropItems.AddRange(defaultDrop);
    }

    public bool CanDrop 
    {
        get 
        {
            return canDrop;
        }
        set 
        {
            canDrop = value;
        }
    }

    public bool ClearAfterDrop 
    {
        get 
        {
            return clearAfterDrop;
        }
        set 
        {
            clearAfterDrop = value;
        }
    }

    private void DoDrop(GameObject emmitter) 
    {
        if (canDrop) 
        {
            dropItems.Drop(TF == null ? TransEx.V3Zero : TF.position);
            // With clearAfterDrop the list is emptied, so a second death drops nothing until
            // ResetDrop refills it.
            if (clearAfterDrop) 
            {
                dropItems.RemoveAll();
            }
        }
    }

    private void ResetDropOnResurrection() 
    {
        ResetDrop();
    }

}
