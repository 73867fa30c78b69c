/// <summary>
/// Linear movement gaits: idle, walk and run. Idle is zero, so it is the default.
/// </summary>
public enum TypeLinearMove
{
    Idle,
    Walk,
    Run,
}
