/// <summary>
/// Creates an element for an id, passing it out, and hands back an array of ids through GetIds.
/// </summary>
public interface IFactoryElementByID<T1, T2>  
{
	bool CreateElement(T1 id, out T2 elem);
	void GetIds(out T1 [] ids);
}
