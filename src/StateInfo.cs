/*
 * Holds a state's priority, per-transition priority and speed arrays, and its start, exit and
 * end-check callbacks.
 */
using System;

internal class StateInfo
{
    public int priority;
    public int[] priorityTrans;
    public float[] speedTrans;
    public float[] speedAnimTrans;
    public Action ActionStart;
    public Action ActionExit;
    public Func<int> CheckActionEnd;
    public StateInfo(int p, int count)
    {
        priority = p;
        priorityTrans = new int[count];
        speedTrans = new float[count];
    }

    public StateInfo(int p)
    {
        priority = p;
    }

    /// <summary>
    /// Keeps the passed arrays rather than copies and returns this for chaining.
    /// </summary>
    public StateInfo InitSpeed(float[] speed, float[] speedanim)
    {
        speedTrans = speed;
        speedAnimTrans = speedanim;
        return this;
    }
}
