/// <summary>
/// Holds the weapons of one subtype, matched by their info id, and creates each one from static
/// weapon data by acting as its own pool. It also tracks which type is currently chosen. Adding a
/// weapon to a family with no available weapons makes that weapon the chosen one. Removing the
/// chosen weapon falls back to the first stored entry's TYPE, or to -1 when none is available.
/// </summary>
public sealed class WeaponsFamily : ImprovedObjectsFamily<GlobalWeapon>, IGenericPoolByIntID<GlobalWeapon>, IGetElementByID<int, GlobalWeapon>, IReturnElementByID<int, GlobalWeapon>
{
	/// <summary>
	/// Counts only weapons with Available &gt; 0, not stored entries. AddObject and RemoveObject
	/// depend on this value.
	/// </summary>
	public override int Count {
			get
			{
				var count = 0;
				for(var i = lastIndex - 1 ; i>=0; i--)
				{
					var element = Objects[i];
					if(element.Available > 0)
					{
						count++;
					}
				}
				return count;
			}
		}

    /// <summary>
    /// Holds -1 while nothing is chosen, and GetCurrentChoosedInFamilies skips such families.
    /// </summary>
    private int curChosenType = -1;

    public WeaponsFamily(int subtype, int capacity = defCap) : base(subtype, null, capacity)
    {
        ObjectModule = this;
    }

    protected override bool CheckID(int id, GlobalWeapon obj)
    {
        return obj.Info.ID == id;
    }

    public override bool AddObject(int id)
    {
        var oldCount =Count;
        if (base.AddObject(id))
        {
            if (oldCount == 0)
            {
                curChosenType = id;
            }
            return true;
        }
        return false;
    }

    public override bool RemoveObject(int id)
    {
        if (base.RemoveObject(id))
        {
            if (curChosenType == id)
            {
                if (Count == 0)
                {
                    curChosenType = -1;
                }
                else
                {
                    curChosenType = Objects[0].TYPE;
                }
            }
            return true;
        }
        return false;
    }

    public int CurrentChosenType
    {
        get
        {
            return curChosenType;
        }
    }

    /// <summary>
    /// Accepts any stored id, even one whose Available is 0, and leaves the choice unchanged when
    /// the id is not stored.
    /// </summary>
    public bool SetCurrentChosenType(int id)
    {
        int other;
        var success = GetIndexByID(id, out other);
        if (success)
        {
            curChosenType = id;
        }
        return success;
    }

    /// <summary>
    /// Writes available weapons from position curCount on, newest first, stops when the array is
    /// full and returns how many it wrote; the local Count hides the property.
    /// </summary>
    public int GetAll(ref GlobalWeapon[] allCurrentChoosedInFamilies, int curCount)
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
        {
            return 0;
        }
        var MaxCount = allCurrentChoosedInFamilies.Length;
        var Count = 0;
        for (var i = lastIndex - 1; i >= 0; i--)
        {
            if (curCount + Count >= MaxCount)
            {
                break;
            }
            if (Objects[i].Available <= 0)
            {
                continue;
            }
            allCurrentChoosedInFamilies[curCount + Count] = Objects[i];
            Count++;
        }
        return Count;
    }

    public GlobalWeapon CurrentChosen
    {
        get
        {
            return GetObject(curChosenType);
        }
    }


    #region IGenericPoolByIntID

    public void Return(GlobalWeapon obj)
    {

    }

    /// <summary>
    /// Each call builds a new weapon from the static info for id, and Return keeps nothing.
    /// </summary>
    public bool Get(int id, out GlobalWeapon obj)
    {
        obj = new GlobalWeapon(StaticDataObjects.Weapons.GetInfo(id));
        return obj != null;
    }

    #endregion
}
