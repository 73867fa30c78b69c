/*
 * Compares GameObjects with Unity's overloaded == operator and hashes each with its own
 * GetHashCode; the static Equal field provides one shared instance for dictionaries and sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// сравнитель по объекту
/// </summary>
public class GameObjectEqual : IEqualityComparer<GameObject>
{

    public static readonly GameObjectEqual Equal = new GameObjectEqual();

    public static readonly GameObject NULL = null;
    bool System.Collections.Generic.IEqualityComparer<UnityEngine.GameObject>.Equals(UnityEngine.GameObject a, UnityEngine.GameObject b)
    {
        return a == b;
    }
    int System.Collections.Generic.IEqualityComparer<UnityEngine.GameObject>.GetHashCode(UnityEngine.GameObject obj)
    {
        return obj.GetHashCode();
    }
}
