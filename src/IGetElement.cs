/// <summary>
/// Gets an element, returning a bool and passing the element out.
/// </summary>
public interface IGetElement<T>
{
	bool GetElement(out T elem);
}
