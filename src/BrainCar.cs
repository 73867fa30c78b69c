/// <summary>
/// Contract for objects that produce an InputCar whenever GetInput is called.
/// </summary>
public interface BrainCar
{
	InputCar GetInput();
}
