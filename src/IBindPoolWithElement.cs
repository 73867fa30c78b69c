/// <summary>
/// Gives an element a reference to an IPool&lt;T&gt; through SetPool.
/// </summary>
public interface IBindPoolWithElement<T>
{
	void SetPool(IPool<T> pool);
}
