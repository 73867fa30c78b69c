/// <summary>
/// Model status: unavailable, locked, existing or available. Unavailable is the default.
/// </summary>
public enum StatusModel
{
    Unavailable,
    Lock,
    Exist,
    Available,
}
