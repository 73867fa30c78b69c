/// <summary>
/// Owner kinds. Character is the only member.
/// </summary>
public enum TypeOwner
{
    Character
}
