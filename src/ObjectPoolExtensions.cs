using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies per prefab: Spawn reuses a copy sent back with SendObject before making a new
/// one.
/// </summary>
public static class ObjectPoolExtensions
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> s_Free = new Dictionary<GameObject, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> s_PrefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject copy = null;
        Stack<GameObject> free;

        if (s_Free.TryGetValue(prefab, out free))
        {
            // Copies destroyed meanwhile (a scene load) are dropped.
            while (copy == null && free.Count > 0)
            {
                copy = free.Pop();
            }
        }

        if (copy == null)
        {
            copy = Object.Instantiate(prefab, position, rotation, parent);
            s_PrefabOf[copy] = prefab;
        }
        else
        {
            Transform tf = copy.transform;
            tf.SetParent(parent);
            tf.position = position;
            tf.rotation = rotation;
        }

        copy.SetActive(true);
        return copy;
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent)
    {
        return prefab.Spawn(prefab.transform.position, prefab.transform.rotation, parent);
    }

    /// <summary>
    /// Hides a spawned copy and keeps it for the next Spawn of its prefab; anything else is only
    /// hidden.
    /// </summary>
    public static void SendObject(this Transform item)
    {
        GameObject copy = item.gameObject;
        copy.SetActive(false);

        GameObject prefab;
        if (s_PrefabOf.TryGetValue(copy, out prefab))
        {
            Stack<GameObject> free;
            if (!s_Free.TryGetValue(prefab, out free))
            {
                free = new Stack<GameObject>();
                s_Free[prefab] = free;
            }

            free.Push(copy);
        }
    }

    public static void Recycle(this GameObject copy)
    {
        copy.transform.SendObject();
    }
}
