/// <summary>
/// Receives a CheckMethod&lt;T&gt; delegate through SetPool.
/// </summary>
public interface IReturnable<T> 
{
	void SetPool(CheckMethod<T> ret);
}
