/// <summary>
/// A source of objects by int id: Get hands one out (false when it has none for the id), Return
/// takes it back.
/// </summary>
public interface IGenericPoolByIntID<T>
{
    bool Get(int id, out T obj);

    void Return(T obj);
}
