/*
 * Stores pooled objects in a growable array, matched to an integer id through each subclass's
 * CheckID. Lookups try the two most recently added objects before scanning the array from its end.
 * Objects come from an external pool when added by id and go back to it on removal, so adding by
 * id fails while no pool is set. ObjectSlots builds on this to hold slots that can take, give up,
 * equip and unequip an item, and a small class exposes the size of a combat enum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ObjectsFamily<T>
{
    private const int DEF_NULL_ID = -1;
    protected virtual int NULL_ID { get { return DEF_NULL_ID; }}
    protected const int defCap = 5;

    /// <summary>
    /// The two most recently added objects, newest first, are checked before any array scan;
    /// removal clears them or moves the second one up.
    /// </summary>
    private T cacheObj1;
    private T cacheObj2;

    private IGenericPoolByIntID<T> external;

    protected T[] Objects;
    /// <summary>
    /// Number of used entries in Objects; entries at or past this index are not part of the family.
    /// </summary>
    protected int lastIndex;

    protected abstract bool CheckID(int id, T obj);

    public IGenericPoolByIntID<T> ObjectModule
    {
        set {external = value; }
    }

	
	public ObjectsFamily (IGenericPoolByIntID<T> objectModule, int capacity = defCap)
	{		
        Objects = new T[capacity];
        external = objectModule;        
    }

    #region Utils

    /// <summary>
    /// Scans from the newest entry down, so the latest of several matching entries wins; index
    /// stays -1 when nothing matches.
    /// </summary>
    protected bool GetIndexByID(int id, out int index)
    {
        index = DEF_NULL_ID;
        for (int i = lastIndex - 1; i >= 0; i--)
        {
            if (CheckID(id, Objects[i]))
            {
                index = i;
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Get

    public T GetObject(int id)
    {
        if (cacheObj1 != null && CheckID(id, cacheObj1))
        {
            return cacheObj1;
        }
        else
        if (cacheObj2 != null && CheckID(id, cacheObj2))
        {
            return cacheObj2;
        }
        else
        if (GetIndexByID(id, out id))
        {
            return Objects[id];
        }
        return default(T);
    }

    public bool TryGetObject(int id, out T obj)
    {
        if (cacheObj1 != null && CheckID(id, cacheObj1))
        {
            obj = cacheObj1;
            return true;
        }
        else
        if (cacheObj2 != null && CheckID(id, cacheObj2))
        {
            obj = cacheObj2;
            return true;
        }
        else
        if (GetIndexByID(id, out id))
        {
            obj = Objects[id];
            return true;
        }

        obj = default(T);
        return false;
    }


    #endregion

    #region Utils

    public bool Check(int id)
    {
        int index;

        return (cacheObj1 != null && CheckID(id, cacheObj1))
                || (cacheObj2 != null && CheckID(id, cacheObj2))
                || GetIndexByID(id, out index);
    }

    public virtual int Count
    {
        get
        {
            return lastIndex;
        }
    }

    #endregion

    #region Add

    public virtual bool AddObject(int id)
    {
        T obj;
        return AddObjectWithReturn(id, out obj);
    }

    /// <summary>
    /// Adds a caller-made object without using the pool and without rejecting an id that is already
    /// stored.
    /// </summary>
    public bool AddObject(int id, T obj)
    {
        bool conditions = CheckID(id, obj);
        if (conditions)
        {
            InternalAdd(obj);
        }
        return conditions;
    }

    private void InternalAdd(T obj)
    {

        int length = Objects.Length;
        // When the array is full it grows by defCap, so a family built with capacity 5 gets 10
        // entries on its sixth add.
        if (lastIndex == length)
        {

            var CacheObjects = new T[length += defCap];
            for (var i = 0; i < Objects.Length; i++)
            {
                CacheObjects[i] = Objects[i];
            }
            Objects = CacheObjects;
        }
        Objects[lastIndex++] = obj;
        cacheObj2 = cacheObj1;
        cacheObj1 = obj;
    }

    public bool AddObjectWithReturn(int id, out T obj)
    {
        // Fails when there is no pool, when the id is already present, or when the pool cannot
        // supply the object; obj is then default.
        var conditions = external != null && !Check(id);
        if (conditions && external.Get(id, out obj))
        {
            InternalAdd(obj);
        }
        else
        {
            conditions = false;
            obj = default(T);
        }
        return conditions;
    }
    #endregion

    #region Remove
    public virtual bool RemoveObject(int id)
    {
        int index;
        var removing = GetIndexByID(id, out index);
        if (removing)
        {
            T cacheObj = Objects[index];

            if (external != null)
            {
                external.Return(cacheObj);
            }

            if (cacheObj1 != null && CheckID(id, cacheObj1))
            {
                cacheObj1 = cacheObj2;
                cacheObj2 = default(T);
            }
            if (cacheObj2 != null && CheckID(id, cacheObj2))
            {
                cacheObj2 = default(T);
            }

            // Later entries shift down one place, keeping the used part of the array dense and in
            // the order of adds.
            for (var i = index; i < lastIndex - 1; i++)
            {
                Objects[i] = Objects[i + 1];
            }

            lastIndex--;

        }
        return removing;
    }
    /// <summary>
    /// Hands every stored object back to the pool when one is set, then clears the entries and both
    /// caches while keeping the array's capacity.
    /// </summary>
    public void RemoveAll()
    {
        bool IsExternal = external != null;
        for (var i = 0; i < lastIndex; i++)
        {
            if (IsExternal)
            {
                external.Return(Objects[i]);
            }

            Objects[i] = default(T);
        }
        cacheObj1 = default(T);
        cacheObj2 = default(T);
        lastIndex = 0;
    }

    #endregion
}


/// <summary>
/// Each T2 slot is found by its id and carries one T item in Object; every method fails for a slot
/// id that is not stored.
/// </summary>
public abstract class ObjectSlots<T,T2> : ObjectsFamily<T2> where T2 : Slot<T>
{
    public ObjectSlots(IGenericPoolByIntID<T2> pool, int cap = 10):base(pool,cap)
    {
    }

    public bool GetSlot(int slot, out T obj)
    {
        T2 addedObj;
        var a = TryGetObject(slot, out addedObj);
        obj = a ? addedObj.Object : default(T);
        return a;
    }

    public bool UnequipSlot(int slot)
    {
		return InnerChangeStateSlot(slot, false);
    }

    public bool EquipSlot(int slot)
    {
		return InnerChangeStateSlot(slot, true);
    }

	private bool InnerChangeStateSlot(int slot, bool state)
	{
		T2 slotObject;
		var success = TryGetObject(slot, out slotObject);
		if(success)
		{
			success = state ? slotObject.Equip() : slotObject.Unequip();
		}
		return success;
	}

    public bool AddObjectToSlot(int idSlot, T addObj)
    {
        if (addObj == null)
        {
            return false;
        }
        T2 slotObj;
        var added = TryGetObject(idSlot, out slotObj);
        return added && slotObj.Add(addObj);
    }

    /// <summary>
    /// Returns true whenever the slot exists, even if the slot refused to give up its item, in
    /// which case obj is default.
    /// </summary>
    public bool RemoveSlot(int idSlot, out T obj)
    {
        T2 slotObj;
        var removed = TryGetObject(idSlot, out slotObj);
        if (!removed || !slotObj.Remove(out obj))
        {
            obj = default(T);
        }  
        return removed;
    }
}

public class StaticDataCharacterCombat
{
    /// <summary>
    /// Computed once, as the number of values declared in the combat enum.
    /// </summary>
    public static readonly int CountCharacterWeaponActions = Enum.GetValues(typeof(CharacterWeaponCombat)).Length;

    public StaticDataCharacterCombat(){}
}
