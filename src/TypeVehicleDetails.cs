/// <summary>
/// Vehicle part kinds: door, wheel and headlight. Door is the default.
/// </summary>
public enum TypeVehicleDetails
{
    Door,
    Wheel,
    Headlight
}
