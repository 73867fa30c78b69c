// Stand-in for the Unity engine: Coroutine (a running IEnumerator and what it waits for).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, Custom, Async, OtherCoroutine, FixedUpdate, EndOfFrame }
        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        // Every running coroutine, in start order.
        private static readonly List<Coroutine> s_All = new List<Coroutine>();
        private static long s_FixedPass;
        private static long s_EndPass;

        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private bool m_Done;
        private Wait m_Wait;
        private long m_Mark;            // frame or pass number when the wait began
        private double m_Until;         // for WaitForSeconds (scaled time)
        private object m_WaitObject;
        private List<Coroutine> m_Waiters;

        private Coroutine()
        {
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_MethodName = methodName;
            c.m_Stack.Push(routine);
            s_All.Add(c);
            owner.m_Coroutines.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            s_All.Remove(this);
            m_Owner.m_Coroutines.Remove(this);
        }

        internal static void StopAll()
        {
            foreach (Coroutine c in s_All.ToArray()) c.Stop();
            s_All.Clear();
            s_FixedPass = 0;
            s_EndPass = 0;
        }

        private void Finish()
        {
            Stop();
            if (m_Waiters == null) return;
            foreach (Coroutine w in m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == Wait.OtherCoroutine && w.m_WaitObject == this) w.Step();
        }

        // Runs the routine until its next yield, then records what it waits for.
        private void Step()
        {
            m_Wait = Wait.None;
            m_WaitObject = null;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                object current = null;
                try
                {
                    moved = top.MoveNext();
                    if (moved) current = top.Current;
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Finish();
                    return;
                }
                if (m_Done) return;   // stopped from inside
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); return; }
                    continue;
                }
                if (Yielded(current)) return;
            }
        }

        // True when the coroutine now waits; false to go on at once.
        private bool Yielded(object current)
        {
            m_Mark = EngineLoop.FrameCount;
            if (current == null) { m_Wait = Wait.NextFrame; return true; }

            WaitForSeconds seconds = current as WaitForSeconds;
            if (seconds != null)
            {
                m_Wait = Wait.Seconds;
                m_Until = Time.s_Time + seconds.m_Seconds;
                return true;
            }
            if (current is WaitForFixedUpdate) { m_Wait = Wait.FixedUpdate; m_Mark = s_FixedPass; return true; }
            if (current is WaitForEndOfFrame) { m_Wait = Wait.EndOfFrame; m_Mark = s_EndPass; return true; }

            Coroutine other = current as Coroutine;
            if (other != null)
            {
                if (other.m_Done || other == this) return false;
                m_Wait = Wait.OtherCoroutine;
                m_WaitObject = other;
                if (other.m_Waiters == null) other.m_Waiters = new List<Coroutine>();
                other.m_Waiters.Add(this);
                return true;
            }
            AsyncOperation op = current as AsyncOperation;
            if (op != null)
            {
                if (op.isDone) return false;
                m_Wait = Wait.Async;
                m_WaitObject = op;
                return true;
            }
            CustomYieldInstruction custom = current as CustomYieldInstruction;
            if (custom != null)
            {
                if (!custom.keepWaiting) return false;
                m_Wait = Wait.Custom;
                m_WaitObject = custom;
                return true;
            }
            IEnumerator nested = current as IEnumerator;
            if (nested != null)
            {
                m_Stack.Push(nested);
                return false;
            }
            m_Wait = Wait.NextFrame;   // any other value: one frame
            return true;
        }

        // Resumes the coroutines whose wait ends in this phase of the frame.
        internal static void RunPhase(Phase phase)
        {
            if (phase == Phase.FixedUpdate) s_FixedPass++;
            if (phase == Phase.EndOfFrame) s_EndPass++;
            long frame = EngineLoop.FrameCount;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) { c.Stop(); continue; }
                bool resume = false;
                switch (c.m_Wait)
                {
                    case Wait.NextFrame:
                        resume = phase == Phase.Update && frame > c.m_Mark;
                        break;
                    case Wait.Seconds:
                        resume = phase == Phase.Update && frame > c.m_Mark && Time.s_Time >= c.m_Until - 1e-5;
                        break;
                    case Wait.Async:
                        resume = phase == Phase.Update && ((AsyncOperation)c.m_WaitObject).isDone;
                        break;
                    case Wait.Custom:
                        if (phase == Phase.Update && frame > c.m_Mark)
                        {
                            try { resume = !((CustomYieldInstruction)c.m_WaitObject).keepWaiting; }
                            catch (Exception e) { EngineLoop.Report(e); c.Stop(); }
                        }
                        break;
                    case Wait.FixedUpdate:
                        resume = phase == Phase.FixedUpdate && c.m_Mark < s_FixedPass;
                        break;
                    case Wait.EndOfFrame:
                        resume = phase == Phase.EndOfFrame && c.m_Mark < s_EndPass;
                        break;
                }
                if (resume && !c.m_Done) c.Step();
            }
        }
    }
}
