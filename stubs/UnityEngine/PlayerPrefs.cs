// Stand-in for the Unity engine: PlayerPrefs, kept in a small JSON file (PlayerPrefs.FilePath, set by the host;
// null keeps them in memory only). Every change is written through.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_FilePath;

        // Stand-in hook: setting it reads that file (a missing file means no prefs).
        public static string FilePath
        {
            get { return s_FilePath; }
            set
            {
                s_FilePath = value;
                s_Values.Clear();
                if (value == null || !File.Exists(value)) return;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(value)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        int i;
                        if (p.Value.ValueKind == JsonValueKind.String) s_Values[p.Name] = p.Value.GetString();
                        else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out i)) s_Values[p.Name] = i;
                        else if (p.Value.ValueKind == JsonValueKind.Number) s_Values[p.Name] = p.Value.GetSingle();
                    }
                }
            }
        }

        public static bool HasKey(string key)
        {
            return s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (s_Values.Remove(key)) Save();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            s_Values[key] = value;
            // Writes the file on every change, DeleteKey included, unlike Unity, which keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value ?? "";
            Save();
        }

        public static void Save()
        {
            if (s_FilePath == null) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(s_FilePath, JsonSerializer.Serialize(s_Values));
        }
    }
}
