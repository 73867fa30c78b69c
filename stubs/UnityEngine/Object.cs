// Stand-in for the Unity engine: Object (identity, destroyed-means-null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A static counter gives each object its id and hash, and IsAlive drives ==, Equals and the
    /// bool conversion, so a destroyed object equals null; Destroy and DestroyImmediate hand the
    /// work to EngineLoop, and Instantiate goes through Instantiator, which clones a whole
    /// GameObject tree inside EngineLoop.Build or copies a plain object's fields.
    /// </summary>
    public class Object
    {
        private static int s_NextInstanceId = 1;

        private readonly int m_InstanceId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public Object()
        {
            m_InstanceId = s_NextInstanceId++;
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && (object)c.m_GameObject != null) return c.m_GameObject.m_Name;
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override bool Equals(object other)
        {
            // Like ==: a destroyed object equals null (and itself), so dictionaries still find it.
            if (other is Object || other == null) return this == (Object)other;
            return false;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool IsAlive(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsAlive(x), yNull = !IsAlive(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored here, so any live object is destroyed, while Unity
            // refuses to destroy an asset unless that flag is true.
            if (!IsAlive(obj)) return;
            EngineLoop.DestroyNow(obj, true);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).m_GameObject;
            if (!IsAlive(go)) return;
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) { found.Add((T)(Object)go); continue; }
                foreach (Component c in go.m_Components)
                    if (c is T && !c.m_Destroyed) found.Add((T)(Object)c);
            }
            return found.ToArray();
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Instantiator.Clone(original, null, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiator.Clone(original, null, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiator.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiator.Clone(original, parent, true, position, rotation);
        }
    }

    // Instantiate's work: clones a hierarchy (or a plain object) and copies the fields Unity-style.
    internal static class Instantiator
    {
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceGo = original as GameObject;
            if ((object)sourceGo == null && original is Component) sourceGo = ((Component)original).m_GameObject;

            if ((object)sourceGo == null)
                return ClonePlain(original);

            Object result = null;
            EngineLoop.Build(() =>
            {
                var map = new Dictionary<Object, Object>();
                var pairs = new List<KeyValuePair<Component, Component>>();
                GameObject root = CloneTree(sourceGo, map, pairs);
                root.m_Name = sourceGo.m_Name + "(Clone)";
                Transform rt = root.transform;
                Transform parentT = parent ? parent : null;
                if (parentT != null) rt.SetParentCore(parentT);
                if (placed)
                {
                    rt.position = position;
                    rt.rotation = rotation;
                }
                else if (parentT == null)
                {
                    rt.position = sourceGo.transform.position;
                    rt.rotation = sourceGo.transform.rotation;
                }
                foreach (var p in pairs)
                    UnitySerialization.CopyComponentFields(p.Key, p.Value, map);
                root.RefreshActive();
                Object mapped;
                result = map.TryGetValue(original, out mapped) ? mapped : root;
            });
            return result;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.m_Name, src.transform.GetType());
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Tag = src.m_Tag;
            go.m_Layer = src.m_Layer;
            map[src] = go;

            Transform st = src.transform, ct = go.transform;
            map[st] = ct;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            pairs.Add(new KeyValuePair<Component, Component>(st, ct));

            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = go.AddComponentCore(c.GetType(), false);
                if (copy == null) continue;
                map[c] = copy;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.m_Children.ToArray())
            {
                GameObject childCopy = CloneTree(child.m_GameObject, map, pairs);
                childCopy.transform.SetParentCore(ct);
            }
            return go;
        }

        private static Object ClonePlain(Object original)
        {
            Type t = original.GetType();
            Object copy;
            try { copy = (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            var map = new Dictionary<Object, Object> { { original, copy } };
            UnitySerialization.CopyObjectFields(original, copy, map);
            copy.m_Name = original.m_Name + "(Clone)";
            return copy;
        }
    }
}
