/// <summary>
/// Camera modes: none, third person, first person or car mode.
/// </summary>
public enum CameraMode
{
	NONE,
	THIRD_PERSON,
	FIRST_PERSON,
	CAR_MODE,
}
