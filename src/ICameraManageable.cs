/// <summary>
/// Object that a camera manager can turn on and off.
/// </summary>
public interface ICameraManageable
{
    void TurnOn();
    void TurnOff();
}
