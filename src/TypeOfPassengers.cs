/// <summary>
/// Passenger roles: NoMatter, Driver or Passenger. NoMatter is the default.
/// </summary>
public enum TypeOfPassengers
{
    NoMatter,
    Driver,
    Passenger
}
