/*
 * Builds item and category arrays once, from a subclass's Init, and answers lookups by ID. GetInfo
 * and GetData each remember their last hit in a single field, so asking again for the same ID
 * skips the scan. Per-type prefab lists added through InitPrefabs are read back by GetPrefab.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TemplateStaticData<T, T2> where T : IdentifierClass where T2 : IdentifierClass {

    private Dictionary<int, CategoryPrefabs> PrefabsData;

    private T2[] Categories;
    protected readonly T[] AllItems;

    private T cacheInfo;
    private T2 cacheData;

    protected abstract void Init(out List<T> itemsList, out List<T2> categoryList);

    public TemplateStaticData(int countTypesPrefab) {
        // Created before Init runs, so an Init override can call InitPrefabs; Init also runs
        // before the subclass constructor body.
        PrefabsData = new Dictionary<int, CategoryPrefabs>(countTypesPrefab);
        List<T> itemsList;
        List<T2> categoryList;
        Init(out itemsList, out categoryList);
        Categories = categoryList.ToArray();
        AllItems = itemsList.ToArray();
    }

    public virtual T GetInfo(int ID) {
        Get(ID, AllItems, ref cacheInfo);
        return cacheInfo;
    }

    public T2 GetData(int ID) {
        Get(ID, Categories, ref cacheData);
        return cacheData;
    }

    public bool SubtypeByType(int type, out int subType) {
        for (int i = 0; i < AllItems.Length; i++) {
            if (AllItems[i].ID == type) {
                subType = AllItems[i].Type;
                return true;
            }
        }
        // An unknown ID gives -1 and false; with duplicate IDs the first match wins.
        subType = -1;
        return false;
    }

    public GameObject GetPrefab(int elem, int typePrefab) {
        CategoryPrefabs selField;
        if (PrefabsData.TryGetValue(typePrefab, out selField)) {
            return selField.Get(elem);
        }
        return null;
    }

    private void Get<T3>(int ID, T3[] array, ref T3 cache) where T3 : IdentifierClass {
        // A miss sets the cache to null, so the next call scans again.
        if (cache != null && cache.ID == ID) return;
        // Scans backward, so with duplicate IDs the last entry wins.
        for (int i = array.Length - 1; i >= 0; i--) {
            if (array[i].ID == ID) {
                cache = array[i];
                return;
            }
        }
        cache = null;
    }

    protected void InitPrefabs(int type, List<T> list, string path, bool cache, bool useName = true) {
        CategoryPrefabs new_category = new CategoryPrefabs(list.Count);
        T item;
        for (int i = 0; i < new_category.Prefabs.Length; i++) {
            item = list[i];
            // For example, path "Items/" and name "Sword" give "Items/Sword"; with useName false
            // the path stays "Items/".
            new_category.Prefabs[i] = new PrefabInfo() { ID = item.ID, Path = (path + (useName ? item.Name : string.Empty)), Cache = cache };
        }
        // Calling again with the same type appends to the existing list rather than replacing it.
        if (PrefabsData.ContainsKey(type)) {
            var mergedPrefabs = new List<PrefabInfo>(PrefabsData[type].Prefabs);
            mergedPrefabs.AddRange(new_category.Prefabs);
            PrefabsData[type].Prefabs = mergedPrefabs.ToArray();
        }
        else {
            PrefabsData.Add(type, new_category);
        }
    }
}
