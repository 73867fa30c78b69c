/*
 * Keeps a list of idle values for each key. Get takes the last non-null value from that key's list
 * or falls back to a factory. Return puts values back only for keys that already have a list.
 * RemoveCallBack and GetCallBack are hooks for subclasses, and the comparer passed to Init decides
 * which keys count as equal. Init, or a constructor that calls it, must run before use, because
 * the dictionary is created there.
 */
using System.Collections.Generic;


public class ObjectsPoolByKey<TKey, TValue> : IPool<TKey, TValue>, IReturnObjectByKey<TKey, TValue> where TValue : class
{
    protected const int countDefCapacity = 10;

    private FactoryMethod<TKey, TValue> factory;

    protected Dictionary<TKey, List<TValue>> elems;

    public ObjectsPoolByKey()
    {
    }

    public ObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare = null)
    {
        factory = _factory;
        Init(capacity, compare);
    }

    /// <summary>
    /// Replaces any existing dictionary; a negative capacity is clamped to 0.
    /// </summary>
    public void Init(int capacity, IEqualityComparer<TKey> compare = null)
    {
        if (compare == null)
        {
            elems = new Dictionary<TKey, List<TValue>>(capacity < 0 ? 0 : capacity);
        }
        else
        {
            elems = new Dictionary<TKey, List<TValue>>(capacity < 0 ? 0 : capacity, compare);
        }
    }

    public int Count(TKey key)
		{
        List<TValue> item;
        if (elems.TryGetValue(key, out item))
        {
            return item.Count;
        }

        return 0;
    }

    public virtual bool Return(TKey key, TValue elem)
    {
        if (elem == null)
        {
            return false;
        }

        List<TValue> list;
        // Values for a key with no list are refused, so a key becomes poolable only after TryGet
        // has created its list.
        if (!elems.TryGetValue(key, out list))
        {
            return false;
        }

        list.Add(elem);

        return true;
    }

    public TValue Get(TKey key)
    {
        TValue value;
        return TryGet(key, out value) ? value : null;
    }

    public bool TryGet(TKey key, out TValue elem)
    {
        List<TValue> item;
        if (elems.TryGetValue(key, out item))
        {
            // Takes from the end, discards null entries along the way, and calls RemoveCallBack on
            // the value it hands out.
            for (int i = item.Count - 1; i >= 0; i--)
            {
                elem = item[i];

                item.RemoveAt(i);

                if (elem == null) continue;

                RemoveCallBack(key, elem);

                return true;
            }
        }

		// With no usable pooled value the factory decides; item is null here only when the key had
		// no list.
		bool reg = factory(key, out elem);

        if (reg)
        {
            // A successful first creation adds an empty list for the key, which is what lets
            // Return accept values for it later.
            if (item == null)
            {
                elems.Add(key, new List<TValue>(countDefCapacity));
            }

            GetCallBack(key, elem);
        }

        return reg;
    }

    public bool Remove(TKey key, TValue elem)
    {
        if (elem == null)
        {
            return false;
        }

        List<TValue> item;
        if (!elems.TryGetValue(key, out item))
        {
            return false;
        }

        for (int i = item.Count - 1; i >= 0; i--)
        {
            if (item[i] == elem)
            {
                item.RemoveAt(i);

                RemoveCallBack(key, elem);

                return true;
            }
        }

        return false;
    }

    public bool RemoveWithReference(TKey key, TValue elem)
    {
        bool result = Remove(key, elem);

        if (result)
        {
            elem = null;
        }

        return result;
    }

    protected virtual void RemoveCallBack(TKey key, TValue elem)
    {
    }

    protected virtual void GetCallBack(TKey key, TValue elem)
    {
    }

    public virtual void Clear(TKey key)
    {
        List<TValue> item;
        if (elems.TryGetValue(key, out item))
        {
            item.Clear();
        }
    }

    public virtual void Clear()
    {
        elems.Clear();
    }

    public void SetFactoryMethod(FactoryMethod<TKey, TValue> _factory)
    {
        factory = _factory;
    }

    public void SetFactoryMethod(IFactoryByKey<TKey, TValue> _factory)
    {
        factory = _factory.TryCreate;
    }

    public void RemoveCount(TKey key, int count)
    {
        if (count <= 0) return;

        List<TValue> item;
        if (!elems.TryGetValue(key, out item))
        {
            return;
        }

        int countInPool = item.Count;

        // Removing at least as many values as are pooled goes through Clear(key), which in this
        // class skips RemoveCallBack.
        if (count >= countInPool)
        {
            Clear(key);
            return;
        }

        // Count becomes the number to keep: with 5 pooled and 2 requested it is 3, so indices 4
        // and 3 are removed from the end.
        count = countInPool - count;

        TValue element;
        for (int i = countInPool - 1; i >= count; i--)
        {
            element = item[i];
            item.RemoveAt(i);
            RemoveCallBack(key, element);
        }
    }
}
