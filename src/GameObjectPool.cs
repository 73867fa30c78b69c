/*
 * Pools GameObject instances keyed by a prototype GameObject and keeps a list of registered
 * prototypes. The pool acts as its own factory and registers itself with MonoCycleLifeControl when
 * constructed.
 */
using System.Collections.Generic;

using UnityEngine;


public class GameObjectPool : ObjectsPoolByKey<GameObject, GameObject>, IFactoryByKey<GameObject, GameObject>, IMonoCycleLife
{
	private List<GameObject> proto = new List<GameObject>(100);

    public GameObjectPool()
    {
        // Binds the factory to TryCreate, which always reports failure.
        SetFactoryMethod(this);
        Init(100, GameObjectEqual.Equal);
		MonoCycleLifeControl.Add(this);
    }

    public void Add(GameObject obj)
    {
        if (obj != null && !Contacts(obj))
		{
			proto.Add(obj);
		}
    }

	public GameObject[] GetKeys()
	{
		return proto.ToArray();
	}

	bool IFactoryByKey<GameObject, GameObject>.TryCreate(GameObject key, out GameObject value)
    {
        value = null;
        return false;
    }

    /// <summary>
    /// Scans from the end so entries equal to GameObjectEqual.NULL can be pruned in place during
    /// the search.
    /// </summary>
    private bool Contacts(GameObject item)
    {
        if (item == GameObjectEqual.NULL)
        {
            return false;
        }

		GameObject obj;
		for (int i = proto.Count - 1; i >= 0; i--)
		{
			obj = proto[i];

			if (obj == GameObjectEqual.NULL)
			{
				proto.RemoveAt(i);
			}
			else if (obj == item)
			{
				return true;
			}
		}

		return false;
    }

	GameObject IFactoryByKey<GameObject, GameObject>.Create(GameObject key)
	{
		// Only registered prototypes are instantiated.
		return Contacts(key) ? Object.Instantiate(key) : GameObjectEqual.NULL;
	}

	void IMonoCycleLife.Enable()
	{
	}

	void IMonoCycleLife.Disable()
	{
	}
}
