/// <summary>
/// Currency kinds: MONEY is 0 and GEMS is 1.
/// </summary>
public enum CurrencyType
{
	MONEY,
	GEMS,
}
