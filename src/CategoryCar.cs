/// <summary>
/// Car categories custom, sports cars, special, unique and military, numbered 0 to 4.
/// </summary>
public enum CategoryCar
{
    CUSTOM,
    SPORTCARS,
    SPECIAL,
    UNIQUE,
    MILITARY
}
