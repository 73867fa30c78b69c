/// <summary>
/// Groups weapons into families by subtype and acts as its own pool and its own type-to-subtype
/// switcher, delegating the subtype lookup to the static weapon data. Callers can set a family's
/// chosen weapon and copy either the chosen or all available weapons into a caller-supplied array,
/// stopping when it is full.
/// </summary>
public sealed class WeaponFamilies : Families<WeaponsFamily,GlobalWeapon>, IGenericPoolByIntID<WeaponsFamily>, ISwitcherIDs, IGetElementByID<int,WeaponsFamily>, IReturnElementByID<int, WeaponsFamily>
{
    /// <summary>
    /// The pool and switcher are passed as null and then set to this in the body, because this
    /// cannot be used in a base constructor call.
    /// </summary>
    public WeaponFamilies(int cap=5) : base (1, null, null, cap)
    {
        ObjectModule = this;
        switcher = this;
    }

    protected override bool CheckID(int id, WeaponsFamily obj)
    {
        return obj.ID == id;
    }

    public bool SetCurrentChosenSubtype(int type, int subtype)
    {
        WeaponsFamily family;
        return TryGetObject(subtype, out family)?family.SetCurrentChosenType(type):false;
    }

    public bool SetCurrentChosenSubtypeByType(int type)
    {
        int subtype;
        return SubtypeByType(type, out subtype) && SetCurrentChosenSubtype(type, subtype);
    }

    public bool CheckCurrentChosenSubtype(int subtype)
    {
        WeaponsFamily family;
        return TryGetObject(subtype, out family);
    }

    public GlobalWeapon GetChosenWeapon(int subtype)
    {
        WeaponsFamily family;
        if (TryGetObject(subtype, out family))
        {
            return family.CurrentChosen;
        }
        return null;
    }

    /// <summary>
    /// Walks families from the last one down, skipping those with no chosen type, and returns how
    /// many array entries it filled.
    /// </summary>
    public int GetCurrentChoosedInFamilies(ref GlobalWeapon[] allCurrentChoosedInFamilies)
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
        {
            return 0;
        }
        var MaxCount = allCurrentChoosedInFamilies.Length;
        var Count = 0;
        for (var i = base.Count - 1; i >= 0; i--)
        {
            if (Count == MaxCount)
            {
                break;
            }
            var family = Objects[i];
            if (family.CurrentChosenType != -1)
            {
                allCurrentChoosedInFamilies[Count++] = family.CurrentChosen;
            }
        }
        return Count;
    }

    public int GetAllWeaponsInFamily(int subtype, ref GlobalWeapon[] allCurrentChoosedInFamilies)
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
        {
            return 0;
        }
        WeaponsFamily family;
        if (TryGetObject(subtype, out family))
        {
            return family.GetAll(ref allCurrentChoosedInFamilies, 0);
        }
        return 0;
    }

    /// <summary>
    /// Each family appends at offset Count and stops itself at the array's end; with room for 4 and
    /// families holding 3 and 2 available weapons, the first writes 3, the next 1, and 4 is
    /// returned.
    /// </summary>
    public int GetAllWeapons(ref GlobalWeapon[] allCurrentChoosedInFamilies)
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
        {
            return 0;
        }
        var MaxCount = allCurrentChoosedInFamilies.Length;
        var Count = 0;
        for (var i = base.Count - 1; i >= 0; i--)
        {
            if (Count == MaxCount)
            {
                break;
            }
            var family = Objects[i];
            Count += family.GetAll(ref allCurrentChoosedInFamilies, Count);
        }
        return Count;
    }

    #region IGenericPoolByIntID

    public void Return(WeaponsFamily obj)
    {
        
    }

    /// <summary>
    /// Every request yields a new, empty family for the subtype, and Return keeps nothing.
    /// </summary>
    public bool Get(int id, out WeaponsFamily obj)
    {
        obj = new WeaponsFamily(id);
        return obj != null;
    }

    #endregion

    public bool OneIdToOtherId(int id, out int otherID)
    {
        return ((TemplateStaticData<WeaponInfo, WeaponData>)StaticDataObjects.Weapons).SubtypeByType(id, out otherID);
    }
}
