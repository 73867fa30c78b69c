/*
 * Collects components of type T beneath a transform. With includeInner it defers to
 * GetComponentsInChildren, which also covers parent itself and every depth. Otherwise it reads
 * only direct children, skipping those with activeSelf false unless includeInactive is set, and
 * gathers every T on each child.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EditorTransformExtension
{
    public static T[] GetChildren<T>(this Transform parent, bool includeInactive = false, bool includeInner = false)
    {
        if (includeInner)
        {
            return parent.GetComponentsInChildren<T>(includeInactive);
        }

        int count = parent.childCount;
        Transform child;
        List<T> components = new List<T>(count);

        for (int i = 0; i < count; i++)
        {
            child = parent.GetChild(i);
            if (!includeInactive && !child.gameObject.activeSelf)
                continue;
            components.AddRange(child.GetComponents<T>());
        }

        return components.ToArray();
    }
}
