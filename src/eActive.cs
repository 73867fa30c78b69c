/// <summary>
/// The status an ActivityTemplate reports (ActiveEventArgs.Status): 0 free (disabled), 1 busy
/// (enabled).
/// </summary>
public enum eActive
{
    OFF = 0,
    ON = 1
}
