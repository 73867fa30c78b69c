/// <summary>
/// Get takes a key and a default value of type T2, and DeleteElement takes a key.
/// </summary>
public interface ILocalLoad<T1, T2>
{
    T2 Get(T1 key, T2 defaultValue);
    void DeleteElement(T1 key);
}
