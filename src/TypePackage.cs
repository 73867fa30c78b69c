/// <summary>
/// Package kinds, first aid or armor. FirstAid is the default value.
/// </summary>
public enum TypePackage
{
    FirstAid,
    Armor
}
