/// <summary>
/// A family of objects that carries its own id (the subtype it holds).
/// </summary>
public abstract class ImprovedObjectsFamily<T> : ObjectsFamily<T>
{
    public readonly int ID;

    public ImprovedObjectsFamily(int id, IGenericPoolByIntID<T> objectModule, int capacity = defCap)
        : base(objectModule, capacity)
    {
        ID = id;
    }
}
