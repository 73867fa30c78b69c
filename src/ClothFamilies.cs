/// <summary>
/// Groups cloth items into ClothFamily objects and serves as its own object pool and id switcher,
/// since the constructor sets both to itself. Get builds a new family for any id and always
/// succeeds, Return does nothing, CheckID matches on ID, and ids are mapped through
/// StaticDataObjects.Clothes.SubtypeByType.
/// </summary>
public sealed class ClothFamilies : Families<ClothFamily, ClothInfo>, IGenericPoolByIntID<ClothFamily>, ISwitcherIDs
{
    public ClothFamilies(int capacity = 5) : base(2, null, null, capacity)
    {
        ObjectModule = this;
        switcher = this;
    }

    protected override bool CheckID(int id, ClothFamily obj)
    {
        return obj.ID == id;
    }

    #region GenericPoolByIntID
    public void Return(ClothFamily obj)
    {
        
    }

    public bool Get(int id, out ClothFamily obj)
    {
        obj = new ClothFamily(id);
        return true;
    }
    #endregion

    #region ISwitcherIDs
    public bool OneIdToOtherId(int id, out int otherID)
    {
        return StaticDataObjects.Clothes.SubtypeByType(id, out otherID);
    }
    #endregion
}
