/// <summary>
/// Exposes a read-only integer SUBTYPE.
/// </summary>
public interface IType
{
    int SUBTYPE { get;}
}
