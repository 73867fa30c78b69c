/// <summary>
/// When a bonus applies: ByTime spreads it over a span of time, InMoment applies it at once.
/// </summary>
public enum BonusType
{
	ByTime,
	InMoment,
}
