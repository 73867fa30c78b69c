using System.Collections.Generic;

/// <summary>
/// A pool of reusable objects: Get and TryGet take the last returned one, or make a new one
/// through the factory when none is left; Return keeps an object for later.
/// </summary>
public class ObjectsPool<T> : IPool<T> where T : class
{
    protected FactoryMethod<T> factory;

    protected List<T> elems;

    public ObjectsPool(FactoryMethod<T> _factory, int capacity)
    {
        factory = _factory;
        elems = new List<T>(capacity < 0 ? 0 : capacity);
    }

    public int Count { get { return elems.Count; } }

    public T Get()
    {
        T elem;
        return TryGet(out elem) ? elem : null;
    }

    public bool TryGet(out T elem)
    {
        int last = elems.Count - 1;
        if (last >= 0)
        {
            elem = elems[last];
            elems.RemoveAt(last);
            return true;
        }
        return factory(out elem);
    }

    /// <summary>
    /// A null object is refused.
    /// </summary>
    public virtual bool Return(T elem)
    {
        if (elem == null)
        {
            return false;
        }
        elems.Add(elem);
        return true;
    }

    public void Remove(T elem)
    {
        if (elems.Remove(elem))
        {
            RemoveCallBack(elem);
        }
    }

    public void RemoveWithReference(T elem)
    {
        Remove(elem);
    }

    /// <summary>
    /// Drops up to count objects from the end of the pool.
    /// </summary>
    public void RemoveCount(int count)
    {
        for (int i = elems.Count - 1; i >= 0 && count > 0; i--, count--)
        {
            T elem = elems[i];
            elems.RemoveAt(i);
            RemoveCallBack(elem);
        }
    }

    public virtual void Clear()
    {
        elems.Clear();
    }

    public void SetFactoryMethod(FactoryMethod<T> _factory)
    {
        factory = _factory;
    }

    /// <summary>
    /// Called for each object that leaves the pool for good.
    /// </summary>
    protected virtual void RemoveCallBack(T elem)
    {
    }
}
