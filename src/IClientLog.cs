/// <summary>
/// Switches client logging on or off through a boolean state.
/// </summary>
public interface IClientLog
{
    void SetLog(bool state);
}
