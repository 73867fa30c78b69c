/// <summary>
/// Vehicle boarding modes: none, detect, seat, the seating process and the stand-up process.
/// </summary>
public enum GetVehicleMode
{
	None,
	Detect,
	Seat,
	SeatProcess,
	StandUpProcess
}
