/// <summary>
/// Motorcycle categories custom, sport bike, chopper and enduro, numbered 0 to 3.
/// </summary>
public enum CategoryMoto
{
    CUSTOM,
    SPORTBIKE,
    CHOPPER,
    ENDURO
}
