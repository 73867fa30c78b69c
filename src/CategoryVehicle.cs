/// <summary>
/// Vehicle category: CAR is 0 and MOTORCYCLE is 1.
/// </summary>
public enum CategoryVehicle
{
	CAR,
	MOTORCYCLE
}
