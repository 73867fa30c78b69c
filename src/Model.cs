/*
 * The base for selectable items, with byte availability and visibility flags. ADD_ID is a second
 * key that SelectItem matches together with ID. Init, the object, stats and count accessors are
 * abstract.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Model : IdentifierClass
{
    public byte Available;
    public byte Visible;
    public int ADD_ID;
    protected GameObject cacheGO;

    public Model GetModel { get { return this; } }

    public abstract void Init();

    public abstract GameObject GetObject();
    public abstract Stats[] ViewStats();
    public abstract string GetCount();
}
