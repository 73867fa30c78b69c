/// <summary>
/// A keyed pool whose Return comes from IReturnObjectByKey. Count, Clear and RemoveCount work per
/// key.
/// </summary>
public interface IPool<U, T> : IReturnObjectByKey<U , T>
{
	void Clear();                                   // очищает всех
	void Clear(U key);                              // очищает все по ключу
	int Count(U key);                               // выдает количество элементов по ключу
	void SetFactoryMethod(FactoryMethod<U, T> _factory);
	T Get(U key);                                   // дает контроллер по ключу
	bool TryGet(U key, out T elem);                 // пытается дать контроллер по ключу
	/// <summary>
	/// Unlike the unkeyed pool, both Remove methods here return a bool.
	/// </summary>
	bool Remove(U key,T elem);
	bool RemoveWithReference(U key, T elem);        // Удаляет контроллер из пула с ключа
	void RemoveCount(U key, int count);
}
