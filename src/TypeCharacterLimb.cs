/// <summary>
/// Seven character limb kinds, from head to neck, numbered from zero.
/// </summary>
public enum TypeCharacterLimb
{
    Head,
    Hand,
    Leg,
    Foot,
    Arm,
    Body,
    Neck
}
