/// <summary>
/// Pool that combines returning with three ways of getting, and adds clearing, counting, a factory
/// setter and three removal methods.
/// </summary>
public interface IPool<T>: IReturnObject<T>, IGetObject<T>, IInstanceGetObject<T>, ITryGetObject<T>
{
	void Clear();
	int Count { get;}
	void SetFactoryMethod(FactoryMethod<T> _factory);
	void Remove(T elem);
	void RemoveWithReference(T elem);
	void RemoveCount(int count);
}
