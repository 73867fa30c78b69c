/*
 * Serializable pair of an integer priority and a Use flag.
 */
using System;

[Serializable]
public struct PriorityInfo
{
    public int Priority;
    public bool Use;
}
