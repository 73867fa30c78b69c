/// <summary>
/// Generic contract for a UI root that takes an element of type T.
/// </summary>
public interface UIRoot<T>
{
    void SetElement(T elem);
}
