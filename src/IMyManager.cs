/// <summary>
/// Contract for objects updated through ManagedUpdate, exposing an integer Priority and IsUsed
/// flag.
/// </summary>
public interface IMyManager
{
	int Priority { get; }

	bool IsUsed { get; }

	void ManagedUpdate();
}
