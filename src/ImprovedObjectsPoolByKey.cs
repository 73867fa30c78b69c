/*
 * Keyed pool for IPoolable values. It calls Release on each value handed back, and Destruction on
 * each value the base pool drops through RemoveCallBack or that the Clear methods discard.
 */
using System.Collections.Generic;

using UnityEngine;


public class ImprovedObjectsPoolByKey<TKey, TValue> : ObjectsPoolByKey<TKey, TValue> where TValue : class, IPoolable
{
    public ImprovedObjectsPoolByKey(IFactoryByKey<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare)
        : base(_factory.TryCreate, capacity, compare)
    {
    }

    public ImprovedObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare)
        : base(_factory, capacity, compare)
    {
    }

    protected override void RemoveCallBack(TKey key, TValue elem)
    {
        if ((object)elem != null)
        {
            elem.Destruction();
        }
    }

    public override bool Return(TKey key, TValue elem)
    {
        if ((object)elem != null)
        {
            elem.Release();

            return base.Return(key, elem);
        }
        // A null value is rejected with false before Release could be called.
        return false;
    }

    public override void Clear(TKey key)
    {
        List<TValue> item;
        if (elems.TryGetValue(key, out item))
        {
            for (int i = item.Count - 1; i >= 0; i--)
            {
                RemoveCallBack(key, item[i]);
            }
            // The key keeps its now-empty list, so later Return calls for that key are still
            // accepted.
            item.Clear();
        }
    }

    public override void Clear()
    {
        List<TValue> item;
        foreach (TKey key in elems.Keys)
        {
            item = elems[key];

            for (int i = item.Count - 1; i >= 0; i--)
            {
                RemoveCallBack(key, item[i]);
            }
        }
        // Destruction runs for every value first, because the base Clear only empties the
        // dictionary.
        base.Clear();
    }
}
