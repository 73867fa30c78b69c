/// <summary>
/// Game object kinds: VEHICLE or INTERACTIVE.
/// </summary>
public enum GameObjectType
{
    VEHICLE,
    INTERACTIVE
}
