/// <summary>
/// A plain record of a category's name, ID, type data and availability flag.
/// </summary>
public class DataCategory
{
    public string Name;
    public int ID;
    public TypeData[] Types;
    public bool Available;
}
