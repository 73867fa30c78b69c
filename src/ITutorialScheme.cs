/// <summary>
/// Tutorial flow contract: Initialize, Begin, step forward through NextStep, then End.
/// </summary>
public interface ITutorialScheme
{
	void Initialize();

	void Begin();

	void NextStep();

	void End();
}
