/// <summary>
/// Minimal contract reporting whether a mission is currently active, as a bool.
/// </summary>
public interface IMissionManager
{
	bool IsMissionActive();
}
