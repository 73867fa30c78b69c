// Stand-in for the Unity engine (not Unity API): which fields Unity serializes, and the field copy that
// Instantiate does with them. Game types: public and [SerializeField] fields of serializable types;
// the engine's own types (this assembly): all their instance fields, since Unity clones their native state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

#pragma warning disable SYSLIB0050 // [Serializable] and [NonSerialized] are read as Unity reads them

namespace UnityEngine
{
    internal static class UnitySerialization
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly s_Engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>();
        private static readonly MethodInfo s_MemberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static bool IsEngine(Type t)
        {
            return t.Assembly == s_Engine;
        }

        // The bookkeeping of the object model itself is never copied field by field.
        private static bool IsModelBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object);
        }

        // Unity's rule for a game type's field: public or [SerializeField], not static/readonly/[NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] found;
            if (s_Serialized.TryGetValue(type, out found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type t = type; t != null && !IsModelBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    // A base field whose name a derived field already took is skipped silently,
                    // where Unity reports the same field name being serialized multiple times.
                    if (!IsSerializableType(f.FieldType) || !names.Add(f.Name)) continue;
                    list.Add(f);
                }
            }
            found = list.ToArray();
            s_Serialized[type] = found;
            return found;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t == typeof(object)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (IsEngine(t)) return true;
            if (t.Assembly == typeof(object).Assembly) return false;
            return !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static bool IsElementType(Type e)
        {
            if (e.IsArray || (e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return IsSerializableType(e);
        }

        // Fields Instantiate copies for an object of this type (chain from the most derived type up).
        private static FieldInfo[] CopiedFields(Type type)
        {
            FieldInfo[] found;
            if (s_Copied.TryGetValue(type, out found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsModelBase(t); t = t.BaseType)
            {
                if (!IsEngine(t))
                {
                    foreach (FieldInfo f in SerializedFields(t))
                        if (f.DeclaringType == t) list.Add(f);
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
            }
            found = list.ToArray();
            s_Copied[type] = found;
            return found;
        }

        internal static void CopyComponentFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            CopyObjectFields(from, to, map);
        }

        internal static void CopyObjectFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (depth > 10) return null;

            UnityEventBase ev = v as UnityEventBase;
            // Listeners added at run time are carried into the clone, retargeted to the cloned
            // objects; Unity's Instantiate copies only persistent listeners, so those added with
            // AddListener are absent from a Unity clone.
            if (ev != null) return ev.CloneWith(d => Retarget(d, map));

            Array arr = v as Array;
            if (arr != null)
            {
                if (arr.Rank != 1) return arr.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object item in src) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.Assembly == typeof(object).Assembly)
            {
                // Other system collections (engine components' own state): a shallow copy of the contents.
                if (t.IsGenericType && v is IEnumerable)
                {
                    try { return Activator.CreateInstance(t, v); }
                    catch (MissingMethodException) { }
                }
                return v;
            }
            if (t.IsValueType && IsEngine(t)) return v;

            // A [Serializable] game class or struct (a fresh instance, as Unity makes), or an engine helper
            // class (all its state): copied by value, field by field.
            object clone = IsEngine(t) ? s_MemberwiseClone.Invoke(v, null) : NewInstance(t);
            foreach (FieldInfo f in CopiedFields(t))
                f.SetValue(clone, CopyValue(f.GetValue(v), map, depth + 1));
            return clone;
        }

        // As Unity's serializer does for a new component: serialized strings, arrays, lists and
        // [Serializable] class fields are never null.
        internal static void FillNulls(object obj, int depth)
        {
            if (depth > 7 || IsEngine(obj.GetType())) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsAbstract)
                {
                    object v = NewInstance(t);
                    f.SetValue(obj, v);
                    if (!(v is IList)) FillNulls(v, depth + 1);
                }
            }
        }

        private static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        private static Delegate Retarget(Delegate d, Dictionary<Object, Object> map)
        {
            Object target = d.Target as Object;
            Object mapped;
            if ((object)target == null || d.Method.IsStatic || !map.TryGetValue(target, out mapped)) return d;
            try { return Delegate.CreateDelegate(d.GetType(), mapped, d.Method); }
            catch (ArgumentException) { return d; }
        }
    }
}
