/// <summary>
/// Gets an element by id, returning a bool and passing the element out.
/// </summary>
public interface IGetElementByID<T1, T2>
{
	bool Get(T1 id, out T2 elem);
}
