/// <summary>
/// Hallway mission states: unavailable, available, in process or complete.
/// </summary>
public enum HallwayMissionState
{
	UNAVAILABLE,
	AVAILABLE,
	PROCESS,
	COMPLETE,
}
