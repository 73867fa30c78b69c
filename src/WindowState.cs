/// <summary>
/// Window states: none, show or hide. None is zero, so it is the default.
/// </summary>
public enum WindowState
{
    None,
    Show,
    Hide,
}
