/*
 * Destroys Unity objects once a per-object delay has run out, counting every timer down each frame
 * by TimeManager.TimeDeltaTime. Pending objects sit in activeEntries, and entries that fire or are
 * cancelled are reused through entryPool. FindEntry and RemoveEntries leave the shared field
 * currentEntry pointing at the last entry they visited, and Release relies on that right after
 * FindEntry succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeferredReleaseObjects : MonoBehaviour {
    public static DeferredReleaseObjects I;

    private class Entry
    {
        public Object Obj;
        public float Timer;
    }

    /// <summary>
    /// Scratch reference written by every loop in this class; it only means something right after
    /// the call that set it.
    /// </summary>
    private Entry currentEntry;
    private List<Entry> activeEntries = new List<Entry>(100);
    private List<Entry> entryPool = new List<Entry>(10);

    public void Release<T>(ICollection<T> objects, float delay) where T : Object
    {
        if (objects == null || objects.Count == 0)
        {
            return;
        }

        foreach (var obj in objects)
        {
            Release(obj, delay);
        }
    }

    public void Cancel(ICollection<Object> objects)
    {
        if (objects == null || objects.Count == 0)
        {
            return;
        }

        foreach (var obj in objects)
        {
            Cancel(obj);
        }
    }

    public void Release(Object obj, float delay)
    {
        if (obj == null)
        {
            return;
        }
        // A non-positive delay destroys the object at once and first drops its pending entries, so
        // Update never counts them down again.
        if (delay <= 0.0f) {
            RemoveEntries(obj);
            Destroy(obj);
            return;
        }

        // Releasing an object that is already pending replaces its remaining time instead of
        // adding a second entry, e.g. 5 s left and then Release(obj, 1) leaves 1 s.
        if (FindEntry(obj))
        {
            currentEntry.Timer = delay;
            return;
        }
        
        var poolCount = entryPool.Count;

        if (poolCount == 0)
        {
            currentEntry = new Entry();
        }
        else
        {
            currentEntry = entryPool[poolCount - 1];
            entryPool.RemoveAt(poolCount - 1);
        }

        currentEntry.Obj = obj;
        currentEntry.Timer = delay;
        activeEntries.Add(currentEntry);
    }
    
    public bool IsPending(Object obj)
    {
        if (obj == null)
        {
            return false;
        }
        return FindEntry(obj);
    }

    public void Cancel(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        RemoveEntries(obj);
    }

    private void RemoveEntries(Object obj)
    {
        // Walks backwards so RemoveAt does not shift entries still to be visited; every entry for
        // the object is removed, not just the first.
        for (var index = activeEntries.Count - 1; index >= 0; index--)
        {
            currentEntry = activeEntries[index];
            if (currentEntry.Obj != obj)
            {
                continue;
            }

            activeEntries.RemoveAt(index);
            currentEntry.Obj = null;
            entryPool.Add(currentEntry);
        }
    }

    private bool FindEntry(Object obj)
    {
        for (var index = activeEntries.Count - 1; index >= 0; index--)
        {
            currentEntry = activeEntries[index];
            if (currentEntry.Obj == obj)
            {
                return true;
            }
        }
        return false;
    }

    private void Awake()
    {
        // The first instance keeps I; a later one removes only its own component, not its
        // GameObject.
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }

    void Update()
    {
        var deltaTime = TimeManager.TimeDeltaTime;
        for (var index = activeEntries.Count - 1; index >= 0; index--)
        {
            currentEntry = activeEntries[index];
            currentEntry.Timer -= deltaTime;

            // An entry fires on the frame its timer reaches zero or below, e.g. a delay of 0.5
            // with 0.2 per frame fires on the third frame.
            if (currentEntry.Timer > 0.0f)
            {
                continue;
            }

            // The object may already be destroyed elsewhere; Unity's overloaded null check skips
            // it then.
            if (currentEntry.Obj != null)
            {
                Destroy(currentEntry.Obj);
            }

            entryPool.Add(currentEntry);
            activeEntries.RemoveAt(index);
        }
    }
}
