/// <summary>
/// Marks a pool that hands out objects of type T.
/// </summary>
public interface IGetObject<T>
{
}
