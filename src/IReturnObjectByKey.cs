/// <summary>
/// Returns an object under a key of type U and reports the outcome as a bool.
/// </summary>
public interface IReturnObjectByKey<U, T> 
{
	bool Return(U key,T obj);
}
