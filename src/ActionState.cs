/// <summary>
/// Four action states, in order: shooting, stick out, reloading the gun, hiding.
/// </summary>
public enum ActionState
{
	SHOOTING,
	STICK_OUT,
	RELOAD_GUN,
	HIDE,
}
