/// <summary>
/// Mission end labels: completed, failed or canceled.
/// </summary>
public enum MissionLabel
{
	Completed,
	Failed,
	Canceled
}
