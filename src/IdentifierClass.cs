using System;

/// <summary>
/// What identifies an item of the game's data: its ID, its Type (category or subtype) and its
/// names. The name shown to the player falls back to Name when no DisplayName is given.
/// </summary>
[Serializable]
public class IdentifierClass
{
    public int ID;
    public int Type;
    public string Name;
    private string displayName;

    public string DisplayName
    {
        get { return string.IsNullOrEmpty(displayName) ? Name : displayName; }
        set { displayName = value; }
    }

    public IdentifierClass()
    {
    }

    public IdentifierClass(int id, int type, string name)
    {
        ID = id;
        Type = type;
        Name = name;
    }

    /// <summary>
    /// Takes over the identity of another item.
    /// </summary>
    public void Init(IdentifierClass other)
    {
        ID = other.ID;
        Type = other.Type;
        Name = other.Name;
        displayName = other.displayName;
    }
}
