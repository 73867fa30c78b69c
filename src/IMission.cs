/// <summary>
/// Mission lifecycle: initialise with info and an IControllerMission, then open, close, start,
/// complete, fail or cancel.
/// </summary>
public interface IMission<T>
{
	void InitMission(T info, IControllerMission control);
    void OpenMission();
    void CloseMission();
    void StartMission();
    void CompleteMission();
    void FailMission();
    void CancelMission();
}
