/// <summary>
/// Map icon distance limits: LimitDistance_Near or LimitDistance_Every. Near is the default.
/// </summary>
public enum TypeIconOnMap
{
    LimitDistance_Near,
    LimitDistance_Every
}
