using System.Collections.Generic;

/// <summary>
/// Pools of elements kept by an int key (the element's kind).
/// </summary>
public class ManagerPools<T> where T : class
{
    private Dictionary<int, PoolElement<T>> pools;

    public ManagerPools(int capacity)
    {
        pools = new Dictionary<int, PoolElement<T>>(capacity);
    }

    /// <summary>
    /// A second pool under the same key replaces the first.
    /// </summary>
    public void AddPool(int key, PoolElement<T> pool)
    {
        pools[key] = pool;
    }

    public bool GetPool(int key, out PoolElement<T> pool)
    {
        return pools.TryGetValue(key, out pool);
    }

    /// <summary>
    /// An element of a kind with no pool is dropped.
    /// </summary>
    public void ReturnElement(int key, T elem)
    {
        PoolElement<T> pool;
        if (pools.TryGetValue(key, out pool))
        {
            pool.ReturnElement(elem);
        }
    }
}
