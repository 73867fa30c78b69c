/// <summary>
/// Camera states: none, locked, automatic, automatic for a car, handled, and two fixed-direction
/// variants.
/// </summary>
public enum CameraState
{
	NONE,
	LOCK,
	AUTO,
	AUTO_CAR,
	HANDLE,
	FixedDirection,
	FixedDirection_HANDLE,
}
