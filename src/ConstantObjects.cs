/*
 * Returns a shared root Transform by name, finding or creating the named GameObject once and
 * caching it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstantObjects {
  public const int CountROOT = 4;
  public const string ROOT_INTERACTIVE = "ROOT_INTERACTIVE";
  public const string ROOT_NPC = "ROOT_NPC";
  public const string ROOT_VEHICLES = "ROOT_VEHICLES";
  public const string ROOT_PROJECTILES = "ROOT_PROJECTILES";

  public static Transform AddRootTransform(string nameObject) {
    Transform tr;

    // A cached Transform whose object was destroyed compares equal to null in Unity, so it is
    // found or created again and the stale entry is overwritten.
    if (cache.TryGetValue(nameObject, out tr) && tr != null) {
      return tr;
    }

    GameObject go = GameObject.Find(nameObject);
    if (go == null) {
      go = new GameObject(nameObject);
    }
    tr = go.transform;

    if (cache.ContainsKey(nameObject)) {
      cache[nameObject] = tr;
    } else {
      cache.Add(nameObject, tr);
    }
    return tr;
  }

  static Dictionary<string, Transform> cache = new Dictionary<string, Transform>(CountROOT);
}
