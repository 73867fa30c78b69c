/// <summary>
/// Hands an element of type T2 back through Return.
/// </summary>
public interface IReturnElementByID<T1, T2>
{
	void Return(T2 elem);
}
