/// <summary>
/// Creates an element, returning a bool and passing the element out.
/// </summary>
public interface IFactoryElement<T>  
{
	bool CreateElement(out T elem);
}
