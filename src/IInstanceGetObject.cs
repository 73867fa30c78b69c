/// <summary>
/// Get returns an instance of T directly, with no success flag.
/// </summary>
public interface IInstanceGetObject<T>
{
	T Get();
}
