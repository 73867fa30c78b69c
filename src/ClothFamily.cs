
/// <summary>
/// Keeps the cloth items of one type and tracks the chosen item id, which starts as defCurrent.
/// ChangeCurrentChooseType stores -1 but returns false for it; any other id is stored only when
/// GetIndexByID finds it, so an absent id leaves the choice unchanged and returns false. Items come
/// from StaticDataObjects.Clothes.GetInfo, and Get fails on null, while Return does nothing.
/// </summary>
public sealed class ClothFamily : ImprovedObjectsFamily<ClothInfo>, IGenericPoolByIntID<ClothInfo>, IGetElementByID<int, ClothInfo>
{
    int curChooseType;
    public ClothFamily(int type, int defCurrent = -1, int capacity = 5) : base(type, null, capacity)
    {
        ObjectModule = this;
        curChooseType = defCurrent;
    }

    public int CurrentChooseType { get { return curChooseType; } }
    public bool ChangeCurrentChooseType(int id)
    {
        if(id == -1)
        {
            curChooseType = id;
            return false;
        }
        else
        {
            int index;
            bool success = GetIndexByID(id, out index);
            if (success)
            {
                curChooseType = id;
            }
            return success;
        }
    }

    protected override bool CheckID(int id, ClothInfo obj)
    {
        return obj.ID == id;
    }

    #region GenericPoolByIntID
    public void Return(ClothInfo obj)
    {

    }

    public bool Get(int id, out ClothInfo obj)
    {
        obj = StaticDataObjects.Clothes.GetInfo(id);
        return obj != null;
    }
    #endregion

}
