/// <summary>
/// Whether a player is under user control or AI control.
/// </summary>
public enum TypePlayerControl
{
    UserControl,
    AIControl
}
