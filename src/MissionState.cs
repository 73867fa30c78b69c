/// <summary>
/// Mission states from Undefined at 0 through Init at 6, with Init placed last.
/// </summary>
public enum MissionState
{
	Undefined,
	Unavailable,
	Block,
	Open,
	Start,
	Complete,
	Init
}
