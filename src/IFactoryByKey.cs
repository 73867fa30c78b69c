/// <summary>
/// Generic keyed factory: creates T2 values from T1 keys, with TryCreate and a key list.
/// </summary>
public interface IFactoryByKey<T1, T2>
{
    bool TryCreate(T1 key, out T2 elem);


    T2 Create(T1 key);

    T1[] GetKeys();
}
