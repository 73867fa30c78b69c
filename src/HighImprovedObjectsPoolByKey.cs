using System.Collections.Generic;

/// <summary>
/// Key pool that gives each handed-out element a callback to return itself here.
/// </summary>
public sealed class HighImprovedObjectsPoolByKey<TKey, TValue> : ImprovedObjectsPoolByKey<TKey, TValue>
    where TValue : class, IPoolableByKey<TKey, TValue>
{
    /// <summary>
    /// Delegate for TValue (element).  For pool of elements.
    /// Использовать для того чобы возвращать элементы в этот пул
    /// </summary>
    CheckMethod<TValue> forSetPool;

    public HighImprovedObjectsPoolByKey(IFactoryByKey<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare)
        : this(_factory.TryCreate, capacity, compare) { }

    public HighImprovedObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) : base(_factory, capacity, compare)
    {
        // The delegate is built once so every element gets the same instance.
        forSetPool = Return;
    }

    /// <summary>
    /// Received the element back. useful for clean the item.
    /// call after use for return element to this pool.
    /// <para>Used for the elements needed to clean up before returning to the pool.</para>
    /// </summary>
    /// <param name="elem">Включите элемента. Element is IPoolableByKey.  Вкл не In. ((</param>
    /// <returns>Результат возврата</returns>
    public bool Return(TValue elem)
    {
        if (null == elem) return false;
        // The element's own Key is used, so it must still match the key it was taken under.
        return Return(elem.Key, elem);
    }

    /// <summary>
    /// GetCallBack for user casting
    /// </summary>
    protected override void GetCallBack(TKey key, TValue elem)
    {
        // Called when an element is handed out; a null element is skipped.
        if (null != elem) elem.SetPool(forSetPool);
    }
}
