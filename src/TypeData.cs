/// <summary>
/// Holds two integers, ID and ADD_ID. Both are zero by default.
/// </summary>
public struct TypeData
{
    public int ID;
    public int ADD_ID;
}
