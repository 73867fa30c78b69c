/// <summary>
/// Exposes a read-only key of type T.
/// </summary>
public interface IGetKey<T>
{
	T Key { get;}
}
