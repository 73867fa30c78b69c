/// <summary>
/// Enable and Disable hooks for objects that are switched on and off.
/// </summary>
public interface IMonoCycleLife
{
	void Enable();

	void Disable();
}
