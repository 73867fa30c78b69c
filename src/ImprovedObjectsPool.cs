/*
 * Object pool for IPoolable items that can fill itself up front. It calls Release on each returned
 * item and Destruction on each item it drops or clears.
 */
using System;

using UnityEngine;


public class ImprovedObjectsPool<T> : ObjectsPool<T> where T : class, IPoolable
{
    public ImprovedObjectsPool(FactoryMethod<T> factory)
        : this(factory, Environment.ProcessorCount * 2, 0)
    {
    }

    public ImprovedObjectsPool(FactoryMethod<T> _factory, int capacity, int countCreate)
        : base(_factory, capacity)
    {
        T item;
        for (int i = 0; i < countCreate; i++)
        {
            if (factory(out item))
            {
                elems.Add(item);
            }
        }
    }

    protected override void RemoveCallBack(T elem)
    {
        if ((object)elem != null)
        {
            elem.Destruction();
        }
    }

    public override bool Return(T elem)
    {
        if ((object)elem != null)
        {
            elem.Release();

            return base.Return(elem);
        }
        // A null item is not pooled but still reports true.
        return true;
    }

    public override void Clear()
    {
        for (int i = elems.Count - 1; i >= 0; i--)
        {
            RemoveCallBack(elems[i]);
        }
        base.Clear();
    }
}
