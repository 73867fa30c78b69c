/*
 * Holds one group of T entries plus a T of maximum stats, marks each entry with the group's ID,
 * and finds entries by ID with a linear scan; subclasses turn an entry into a Stats array.
 */
using UnityEngine;

public abstract class TemplateData<T> : IdentifierClass where T : IdentifierClass {

    public T MaxStats;
    public T[] Items;

    public TemplateData(int id, T maxStats, T[] items) {
        ID = id;
        MaxStats = maxStats;
        Items = items;

        // Writes into the caller's array objects, which are the same ones stored in Items.
        for (int i = 0; i < items.Length; i++) {
            items[i].Type = id;
        }
    }

    public bool TryGet(int id, out T info) {
        for (int i = 0; i < Items.Length; i++) {
            if (Items[i].ID == id) {
                info = Items[i];
                return true;
            }
        }
        info = null;
        return false;
    }

    public T Get(int id) {
        for (int i = 0; i < Items.Length; i++) {
            if (Items[i].ID == id) {
                return Items[i];
            }
        }
        // With no match, ViewStats(int) passes this null on to the abstract overload.
        return null;
    }

    public Stats[] ViewStats(int id) { return ViewStats(Get(id)); }

    public abstract Stats[] ViewStats(T typeWI);
}
