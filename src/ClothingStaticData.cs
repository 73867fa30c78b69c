using UnityEngine;

//Clothing Structs
public class PrefabInfo
{         
    public int ID;

    public string Path;

    // if in a production environment would not make variables so readily accessible, but rather through a method or such:
    /// <summary>
    /// If this variable has data in it, then the object will be considered loaded already, otherwise, it will be null.
    /// </summary>
    public GameObject Prefab;

    bool cache = false;
    public bool Cache { 
        get { return cache; } 
        set {

            // retain actual data whether we are setting to true or false:
            cache = value;
            
            // Turning caching on loads the prefab once; a prefab already loaded is kept rather
            // than reloaded.
            if (cache)
            {
                if (Prefab == null)
                {
                    Prefab = Resources.Load(Path, typeof(GameObject)) as GameObject;
                }
            } 
            else {
                // Turning caching off drops the reference so the prefab is loaded again on each
                // Get.
                Prefab = null;
            }
        } 
    }

    /// <summary>
    /// Get as Prefab or Load
    /// </summary>
    public GameObject Get()
    {
        // Without caching, every call loads from Resources; a bad Path gives null.
        return Cache ? this.Prefab : (Resources.Load(Path, typeof(GameObject)) as GameObject);
    }

}

public class CategoryPrefabs
{
    public PrefabInfo[] Prefabs;

    public CategoryPrefabs(int count = 0)
    {
        Prefabs = new PrefabInfo[count];
    }

    public GameObject Get(int _ID)
    {
        for (int i = 0; i < Prefabs.Length; i++)
        {
            if (Prefabs[i].ID == _ID)
            {
                return Prefabs[i].Get();
            }
        }
        // An unmatched ID returns a new empty GameObject, never null, and it is added to the
        // scene.
        return new GameObject();
    }
}
