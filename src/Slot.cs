/*
 * Base for a slot with a fixed ID holding one item in Object; subclasses define its equip, add and
 * remove rules.
 */
using UnityEngine;

public abstract class Slot<T>
{
    public readonly int ID;
    public T Object;

    public abstract bool Equip();
    public abstract bool Unequip();

    public abstract bool Check();    
    public abstract bool Remove(out T obj);

    public abstract bool Add(T obj);

    public Slot(int id)
    {
        ID = id;
    }
}
