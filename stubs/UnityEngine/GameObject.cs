// Stand-in for the Unity engine: GameObject (components, active state, tag, layer, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveInHierarchy = true;   // the hierarchy's state; assets compute it too
        internal bool m_IsAsset;                      // made inside EngineLoop.Prefab: not in any scene
        internal bool m_DontDestroyOnLoad;
        internal string m_Tag = "Untagged";
        internal int m_Layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            Init(name, typeof(Transform));
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Init(name, rect ? typeof(RectTransform) : typeof(Transform));
            if (components == null) return;
            foreach (Type t in components)
                if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // Used by Instantiate: the clone gets the original's kind of Transform.
        internal GameObject(string name, Type transformType)
        {
            Init(name, transformType);
        }

        private void Init(string name, Type transformType)
        {
            m_Name = name;
            m_IsAsset = EngineLoop.InPrefab;
            EngineLoop.RegisterGameObject(this);
            AddComponentCore(transformType, false);
        }

        internal bool IsAsset { get { return m_IsAsset; } }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        // False for prefab assets (they are not in a scene).
        public bool activeInHierarchy { get { return m_ActiveInHierarchy && !m_IsAsset; } }

        /// <summary>
        /// Any string is stored and null becomes "Untagged" in this stub, since it keeps no list of
        /// defined tags, unlike Unity, which rejects a tag that is not defined in the project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and reports an
        /// error for any other value.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }

        public bool CompareTag(string tag)
        {
            // The tag is compared as a plain string, so an undefined tag just gives false in this
            // stub, unlike Unity, which reports an error for a tag that is not defined.
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshActive();
        }

        // Recomputes activeInHierarchy for this object and those under it, then sends OnEnable/OnDisable
        // (and a first Awake) where it changed: a script waking finds its children already active.
        internal void RefreshActive()
        {
            List<GameObject> changed = new List<GameObject>();
            MarkActive(changed);
            foreach (GameObject go in changed)
            {
                if (go.m_IsAsset) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    if (go.m_ActiveInHierarchy) EngineLoop.Activate(c);
                    else EngineLoop.Deactivate(c, true);
                }
            }
        }

        private void MarkActive(List<GameObject> changed)
        {
            Transform p = m_Transform != null ? m_Transform.m_Parent : null;
            bool now = m_ActiveSelf && (p == null || p.m_GameObject.m_ActiveInHierarchy);
            if (now != m_ActiveInHierarchy)
            {
                m_ActiveInHierarchy = now;
                changed.Add(this);
            }
            if (m_Transform == null) return;
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.MarkActive(changed);
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentCore(componentType, true);
        }

        internal Component AddComponentCore(Type type, bool withRequired)
        {
            if (m_Destroyed || type == null) return null;
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + type.FullName);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type) && m_Transform != null)
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                    ReplaceTransform();
                return m_Transform;
            }
            if (withRequired)
            {
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    {
                        if (needed == null || needed.IsInterface) continue;
                        if (needed == typeof(RectTransform)) { AddComponentCore(needed, false); continue; }
                        if (GetComponent(needed) == null && !needed.IsAbstract) AddComponentCore(needed, true);
                    }
                }
            }
            Component c = Construct(type);
            UnitySerialization.FillNulls(c, 0);
            m_Components.Add(c);
            if (c is Transform) m_Transform = (Transform)c;
            EngineLoop.ComponentAdded(c);
            return c;
        }

        private Component Construct(Type type)
        {
            GameObject previous = Component.s_Constructing;
            Component.s_Constructing = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_GameObject = this;
                return c;
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }
            finally
            {
                Component.s_Constructing = previous;
            }
        }

        // new GameObject(..., typeof(RectTransform)) or AddComponent<RectTransform>() on a plain object.
        private void ReplaceTransform()
        {
            Transform old = m_Transform;
            RectTransform rt = (RectTransform)Construct(typeof(RectTransform));
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            EngineLoop.ComponentAdded(rt);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component c = FindInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)(object)c;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!go.m_ActiveInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(includeInactive, list);
            return list.ToArray();
        }

        internal Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveInHierarchy) return null;
            Component own = GetComponent(type);
            if (own != null) return own;
            foreach (Transform child in m_Transform.m_Children)
            {
                Component found = child.m_GameObject.FindInChildren(type, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        internal void CollectInChildren<T>(bool includeInactive, List<T> into)
        {
            if (!includeInactive && !m_ActiveInHierarchy) return;
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) into.Add((T)(object)c);
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectInChildren(includeInactive, into);
        }

        // ---- Find ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (!go.activeInHierarchy || go.m_Name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.m_GameObject.m_Name == parts[i];
                }
                if (ok && fromRoot && t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// A tag that no active object carries gives null in this stub, unlike Unity, which throws
        /// a UnityException when the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.activeInHierarchy && go.m_Tag == tag) return go;
            return null;
        }

        /// <summary>
        /// An unknown tag gives an empty array in this stub, unlike Unity, which throws a
        /// UnityException when the tag is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }

        // ---- Messages (by name, to every MonoBehaviour, private methods too) ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = EngineLoop.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            CollectActive(targets);
            bool received = false;
            foreach (GameObject go in targets)
                received |= EngineLoop.SendToObject(go, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                received |= EngineLoop.SendToObject(t.m_GameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        private void CollectActive(List<GameObject> into)
        {
            if (!m_ActiveInHierarchy) return;
            into.Add(this);
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectActive(into);
        }
    }
}
