// Stand-in for the Unity engine: Component (a part of a GameObject; lookups go through its object).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        // The object a component is being made for (AddComponent sets it around the constructor).
        [ThreadStatic] internal static GameObject s_Constructing;

        internal GameObject m_GameObject;
        internal bool m_Awakened;       // Awake sent (or, for engine components, EngineAwake)
        internal bool m_EnabledCalled;  // OnEnable sent and OnDisable not yet
        internal bool m_Deferred;       // made inside EngineLoop.Build: Awake waits for the end of the build

        public Component()
        {
            m_GameObject = s_Constructing;
        }

        // Hooks for the engine's own components (not Unity API): called at the moments Awake, OnEnable,
        // OnDisable and OnDestroy would be (for scene objects only, never for prefab assets).
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public Component GetComponentInChildren(Type t, bool includeInactive)
        {
            return m_GameObject.FindInChildren(t, includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            m_GameObject.CollectInChildren(includeInactive, result);
        }
    }
}
