/// <summary>
/// Twenty-one car kinds with explicit consecutive values, AlfaTown 0 through GrandTurSport 20, so
/// each kind keeps its integer even if members are reordered.
/// </summary>
public enum CarsKinds
{
	AlfaTown = 0,
	GreenSun = 1,
	MelonS = 2,
	FamilyPart = 3,
	BigJim = 4,
	AlfaTownSport = 5,
	Solo = 6,
	Dominator = 7,
	MotorX = 8,
	EmptyName = 9,
	Discharge = 10,
	AmbulanceCar = 11,
	StormRider = 12,
	Blues = 13,
	BankCar = 14,
	LittleCargo = 15,
	Police1 = 16,
	Police2 = 17,
	GrandTur = 18,
	Tank = 19,
	GrandTurSport = 20,
}
