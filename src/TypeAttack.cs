/// <summary>
/// Attack styles, strike or shoot. Strike is zero, so it is the default.
/// </summary>
public enum TypeAttack
{
    Strike,
    Shoot
}
