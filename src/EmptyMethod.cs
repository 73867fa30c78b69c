/// <summary>
/// Delegate that takes a key of type U and an object of type T and returns nothing.
/// </summary>
public delegate void EmptyMethod<U, T>(U key, T obj);
