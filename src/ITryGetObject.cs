/// <summary>
/// Tries to get an element, returning a bool and passing the element out.
/// </summary>
public interface ITryGetObject<T>
{
	bool TryGet(out T elem);
}
