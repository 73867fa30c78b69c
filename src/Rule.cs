/// <summary>
/// Either no rule or the traffic light rule. No is the default.
/// </summary>
public enum Rule
{
    No,
    TraffLight
}
