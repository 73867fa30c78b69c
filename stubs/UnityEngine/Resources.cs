// Stand-in for the Unity engine: Resources. Text files come from Resources.Folder; prefabs are builders the host
// registers (Resources.RegisterPrefab, not Unity API); other art is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };
        private static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        // Stand-in hook: the folder text assets are read from (null: none).
        public static string Folder { get; set; }

        // Stand-in hook: Load of this path (as GameObject or untyped) gives the prefab that build makes, built once.
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            path = Normalize(path);
            s_Prefabs[path] = build;
            s_Cache.Remove("GameObject:" + path);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || systemTypeInstance == null) return null;
            path = Normalize(path);
            Type type = systemTypeInstance;
            if (!typeof(Object).IsAssignableFrom(type)) return null;

            if (type == typeof(Object))
            {
                if (s_Prefabs.ContainsKey(path)) return LoadPrefab(path);
                return (Object)LoadText(path) ?? LoadPrefab(path);
            }
            if (type.IsAssignableFrom(typeof(TextAsset))) return LoadText(path);
            if (type == typeof(GameObject)) return LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(type))
                return s_Prefabs.ContainsKey(path) ? LoadPrefab(path).GetComponent(type) : null;
            // ScriptableObject types always give null here, while Unity returns such an asset if
            // one is stored at the path.
            if (type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            return Placeholder(path, type);
        }

        /// <summary>
        /// Gives at most the one asset at the path, while Unity's LoadAll gives every asset in the
        /// folder at that path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one != null ? new[] { one } : new T[0];
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        private static TextAsset LoadText(string path)
        {
            if (string.IsNullOrEmpty(Folder)) return null;
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.GetFullPath(Path.Combine(Folder, path + ext));
                if (!File.Exists(file)) continue;
                Object cached;
                if (s_Cache.TryGetValue("TextAsset:" + file, out cached) && cached) return (TextAsset)cached;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = LastPart(path);
                s_Cache["TextAsset:" + file] = asset;
                return asset;
            }
            return null;
        }

        private static GameObject LoadPrefab(string path)
        {
            string key = "GameObject:" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached) return (GameObject)cached;
            Func<GameObject> build;
            // A path with no builder still gives an empty GameObject named after its last part. So
            // here a GameObject or untyped Load never returns null for a non-null path, while
            // Unity returns null for a missing asset.
            GameObject prefab = s_Prefabs.TryGetValue(path, out build)
                ? EngineLoop.Prefab(build)
                : EngineLoop.Prefab(() => new GameObject(LastPart(path)));
            s_Cache[key] = prefab;
            return prefab;
        }

        private static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached) return cached;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return null; }
            o.name = LastPart(path);
            s_Cache[key] = o;
            return o;
        }
    }
}
