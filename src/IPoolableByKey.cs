/// <summary>
/// A pooled element that knows its key and is given the way back to its pool.
/// </summary>
public interface IPoolableByKey<TKey, TValue> : IPoolable, IGetKey<TKey>, IReturnable<TValue>
{
}
