using UnityEngine;

/// <summary>
/// Node with containers ID. Attention: ID > 0;
/// </summary>
public class NodeByID<T>
{
    /// <summary>
    /// Kept above 0 while in use; Clear resets it to 0.
    /// </summary>
    public int ID;
    public T Value;
    public NodeByID() { }
    /// <summary>
    /// Setups in undependent constructor.
    /// </summary>
    /// <returns></returns>
    public NodeByID<T> Set(int id, T value)
    {
        ID = id;
        Value = value;
        return this;
    }
    /// <summary>
    /// Value goes back to default so the node holds no reference to the old value.
    /// </summary>
    public NodeByID<T> Clear()
    {
        ID = 0;
        Value = default(T);
        return this;
    }
}
