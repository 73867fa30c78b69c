/// <summary>
/// Factory delegates that return success as a bool and pass the created object out; the second one
/// also takes a key.
/// </summary>
public delegate bool FactoryMethod<T>(out T obj);

public delegate bool FactoryMethod<U, T>(U key, out T obj);
