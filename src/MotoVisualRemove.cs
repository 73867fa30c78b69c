/// <summary>
/// Motorcycle visual removal modes: force, standard, fall or stay still.
/// </summary>
public enum MotoVisualRemove
{
	Force,
	Standart,
	Fall,
	StayStill
}
