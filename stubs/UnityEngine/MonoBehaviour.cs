// Stand-in for the Unity engine: MonoBehaviour (the base of the game's scripts: coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines go through Coroutine.Start and Invoke timers through EngineLoop, which run them;
    /// a coroutine is refused on a destroyed or detached script, an inactive object or one marked
    /// m_IsAsset.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal bool m_StartQueued;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal EngineLoop.LoopCalls m_Calls;   // Update/FixedUpdate/LateUpdate, bound once

        // ---- Coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            return StartRoutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo m = EngineLoop.FindMessage(GetType(), methodName, null, false);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = EngineLoop.Call(this, m, null) as IEnumerator;
            return routine == null ? null : StartRoutine(routine, methodName);
        }

        private Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (m_Destroyed || (object)m_GameObject == null) return null;
            if (!m_GameObject.m_ActiveInHierarchy || m_GameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_MethodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                c.Stop();
        }

        // ---- Invoke (scaled time; runs on disabled scripts and inactive objects too, like Unity) ----

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddTimer(this, methodName, time, 0f, false);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddTimer(this, methodName, time, repeatRate, true);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelTimers(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelTimers(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
