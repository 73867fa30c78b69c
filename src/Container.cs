/*
 * Stores non-null values in pooled nodes tagged with integer IDs from a running counter, so values
 * can be removed by reference, by ID or by index. Removed nodes are cleared and returned to one
 * node pool shared by every container of the same T.
 */
using System.Collections.Generic;


public class Container<T> where T : class
{
	private int ids = int.MinValue;

	private static ObjectsPool<NodeByID<T>> nodePool = new ObjectsPool<NodeByID<T>>(CreateNode, 10);

	private List<NodeByID<T>> elems = new List<NodeByID<T>>();

	private static FactoryMethod<NodeByID<T>> wk;

	private static bool CreateNode(out NodeByID<T> Node)
	{
		Node = new NodeByID<T>();

		return true;
	}

	public List<NodeByID<T>> Objects
	{
		get { return elems; }
	}

	public int Add(T elem)
	{
		// A null value is not stored and yields 0.
		int ID = 0;

		if (elem != null)
		{
			// The counter starts at int.MinValue, so the first ID handed out is int.MinValue + 1.
			ID = ++ids;

			elems.Add(nodePool.Get().Set(ID, elem));
		}

		return ID;
	}

	public void Remove(T listener)
	{
		if (listener == null) return;

		for (int i = elems.Count - 1; i >= 0; i--)
		{
			if (elems[i].Value == listener)
			{
				InnerRemoveAt(elems[i], i);
			}
		}
	}

	public void Remove(int ID)
	{
		for (int i = elems.Count - 1; i >= 0; i--)
		{
			if (elems[i].ID == ID)
			{
				InnerRemoveAt(elems[i], i);
			}
		}
	}

	private void InnerRemoveAt(NodeByID<T> node, int index)
	{
		// Removing the node that holds the newest ID steps the counter back, so the next Add hands
		// out that ID again.
		if (node.ID == ids)
		{
			ids -= +1;
		}

		elems.RemoveAt(index);

		nodePool.Return(node.Clear());
	}

	public void RemoveAt(int index)
	{
		if (index >= elems.Count) return;

		InnerRemoveAt(elems[index], index);
	}
}
