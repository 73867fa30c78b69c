/// <summary>
/// Returns an element to its source and reports the outcome as a bool.
/// </summary>
public interface IReturnObject<T> 
{
	bool Return(T elem);
}
