// Stand-in for the Unity engine: UnityEvent (listeners added at run time; Invoke calls them in order).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Runtime listeners only; Unity also invokes persistent, inspector-set ones.
        /// </summary>
        internal List<Delegate> m_Calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        internal void Add(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        internal void Remove(Delegate call)
        {
            m_Calls.RemoveAll(d => d.Equals(call));
        }

        // For Instantiate: a copy whose listeners on objects of the cloned hierarchy point to the clones.
        internal UnityEventBase CloneWith(Func<Delegate, Delegate> remap)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.m_Calls = m_Calls.ConvertAll(d => remap(d));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in m_Calls.ToArray())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in m_Calls.ToArray())
                ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in m_Calls.ToArray())
                ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
