/// <summary>
/// Holds cloth item data by id, and ViewStats returns an empty Stats array for every item.
/// </summary>
public class ClothData : TemplateData<ClothInfo>
{
    public ClothData(int id, ClothInfo maxStats, ClothInfo[] items) : base(id, maxStats, items)
    {

    }

    public override Stats[] ViewStats(ClothInfo info)
    {
        return new Stats[0];
    }
}
