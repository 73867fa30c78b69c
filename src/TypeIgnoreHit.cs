/// <summary>
/// Hit-ignoring modes: none, after the first stop, or through.
/// </summary>
public enum TypeIgnoreHit
{
    None,
    AfterFirstStop,
    Through
}
