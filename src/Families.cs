/// <summary>
/// Keeps a two-level collection in which each stored T1 is a family found by subtype, and each
/// family holds T2 items found by type. The ByType methods first map a type to its subtype through
/// the switcher, then route the call to that family. AddObject creates the subtype's family on
/// demand through the pool before adding the item. Removing items never removes an emptied family.
/// </summary>
public abstract class Families<T1, T2> : ImprovedObjectsFamily<T1> where T1 : ImprovedObjectsFamily<T2>
{
    /// <summary>
    /// Maps a type id to its subtype id for the ByType methods; a subclass may assign it after
    /// construction.
    /// </summary>
    protected ISwitcherIDs switcher;

    public Families(int type, IGenericPoolByIntID<T1> ObjectModule, ISwitcherIDs Switcher, int capacity) : base(type, ObjectModule, capacity)
    {
        switcher = Switcher;
    }

    protected bool SubtypeByType(int type, out int subtype)
    {
        return switcher.OneIdToOtherId(type, out subtype);
    }

    public bool Check(int type, int subtype)
    {
        T1 obj;
        return TryGetObject(subtype, out obj) && obj.Check(type);
    }

    public T2 GetObject(int type, int subtype)
    {
        T1 obj;
        return TryGetObject(subtype, out obj) ? obj.GetObject(type) : default(T2);
    }

    public bool RemoveObject(int type, int subtype)
    {
        T1 obj;
        return TryGetObject(subtype, out obj) && obj.RemoveObject(type);
    }

    public bool AddObject(int type, int subtype)
    {
        T1 obj;
        // If no family exists for the subtype, one is fetched from the pool and stored; the item
        // is added only if that step succeeded.
        var a = TryGetObject(subtype, out obj);
        if (!a)
        {
            a = AddObjectWithReturn(subtype, out obj);
        }
        return a && obj.AddObject(type);
    }

    public int CountObjects
    {
        get
        {
            // Sums each family's own Count, so the total reflects whatever T1 counts rather than
            // the number of families.
            var Sum = 0;
            for (var i = Count - 1; i >= 0; i--)
            {
                Sum += Objects[i].Count;
            }
            return Sum;
        }
    }

    #region by type


    public bool CheckByType(int type)
    {
        int subtype;
        return SubtypeByType(type, out subtype) && Check(type, subtype);
    }

    public bool AddObjectByType(int type)
    {
        int subtype;
        return SubtypeByType(type, out subtype) && AddObject(type, subtype);
    }

    public T2 GetObjectByType(int type)
    {
        int subtype;
        return SubtypeByType(type, out subtype) ? GetObject(type, subtype) : default(T2);
    }

    public bool RemoveObjectByType(int type)
    {
        int subtype;
        return SubtypeByType(type, out subtype) && RemoveObject(type, subtype);
    }

    public bool RemoveObjectByType(int type, out T2 obj)
    {
        int subtype;
        T1 family;
        // The item is read before removal because RemoveObject hands it back to the pool; if the
        // type is absent, obj ends up with the default value.
        if (SubtypeByType(type, out subtype) && TryGetObject(subtype, out family))
        {
            obj = family.GetObject(type);
            return family.RemoveObject(type);
        }
        obj = default(T2);
        return false;
    }

    public bool TryGetObjectByType(int type, out T2 obj)
    {
        int subtype;
        T1 family;
        if (SubtypeByType(type, out subtype) && TryGetObject(subtype, out family) && family.TryGetObject(type, out obj))
        {
            return true;
        }
        obj = default(T2);
        return false;
    }

    #endregion
}
