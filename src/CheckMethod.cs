/// <summary>
/// Generic predicate delegate that returns a bool for one element of type T.
/// </summary>
public delegate bool CheckMethod<T>(T elem);
