/*
 * Extends the keyed pool so that each successful Return is announced to subscribers with the key
 * and element. Subscribers are held in a Container of ID-tagged nodes and can be removed through
 * the event or by node ID.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Lite version ok ImprovedObjectsPoolByKey, helps you release the objects to caller
/// </summary>
/// <typeparam name="TValue">Object type for reusing</typeparam>
public sealed class ObjectsPoolByKeyWithReturnEvent<TKey, TValue> : ObjectsPoolByKey<TKey, TValue>
    where TValue : class
{
    private Container<EmptyMethod<TKey, TValue>> containerListeners = new Container<EmptyMethod<TKey, TValue>>();
    public event EmptyMethod<TKey, TValue> ReturnEvent
    {
        add { containerListeners.Add(value); }
        remove { containerListeners.Remove(value); }
    }

    public void RemoveListenerByID(int id)
    {
        containerListeners.Remove(id);
    }

    public ObjectsPoolByKeyWithReturnEvent(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare)
        : base(_factory, capacity, compare)
    { }

    public override bool Return(TKey key, TValue elem)
    {
        bool stat = base.Return(key, elem);
        // Listeners hear only about returns the base pool accepted, so a rejected element raises
        // no event.
        if (stat) DelegateToListeners(key, elem);
        return stat;
    }

    private void DelegateToListeners(TKey key, TValue elem)
    {
        EmptyMethod<TKey, TValue> mtd; System.Collections.Generic.List<NodeByID<EmptyMethod<TKey, TValue>>> lst = containerListeners.Objects;
        // Walking backwards lets RemoveAt drop a null listener without shifting entries not yet
        // visited.
        for (int i = lst.Count - 1; i >= 0; i--)
        {
            mtd = lst[i].Value;
            if (null == mtd)
            {
                containerListeners.RemoveAt(i);
                continue;
            }
            mtd(key, elem);
        }
    }
}
