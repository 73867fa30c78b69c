/// <summary>
/// Check point kinds: BEGIN, an ordinary CHECK, and END.
/// </summary>
public enum CheckPointType
{
	BEGIN, 
	CHECK,
	END
}
