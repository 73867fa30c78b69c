// Stand-in for the Unity engine: JsonUtility, on System.Text.Json with Unity's field rules: public fields and
// [SerializeField] private fields are read and written, properties are not, references to Objects are left out.
using System;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFieldsOnly } },
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        private static void UnityFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (System.Reflection.FieldInfo field in UnitySerialization.SerializedFields(info.Type))
            {
                Type ft = field.FieldType;
                Type element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType ? ft.GetGenericArguments()[0] : ft;
                if (typeof(Object).IsAssignableFrom(ft) || typeof(Object).IsAssignableFrom(element)) continue;
                System.Reflection.FieldInfo f = field;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(ft, f.Name);
                p.Get = o => f.GetValue(o);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                // System.Text.Json also reads top-level arrays and primitive values here, unlike
                // Unity's JsonUtility, which only supports a class or struct at the top level.
                return JsonSerializer.Deserialize(json, type, s_Options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        }
    }
}
