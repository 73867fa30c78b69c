// Stand-in for the Unity engine: Shader (a named placeholder; property names get stable ids).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        // The same id for the same name for the life of the process.
        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name ?? "", out id))
                {
                    id = s_Ids.Count + 1;
                    s_Ids[name ?? ""] = id;
                }
                return id;
            }
        }

        // Every name gives a placeholder shader (one per name), since no shaders are compiled.
        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                Shader shader;
                if (!s_Shaders.TryGetValue(name ?? "", out shader))
                {
                    shader = new Shader();
                    shader.name = name;
                    s_Shaders[name ?? ""] = shader;
                }
                return shader;
            }
        }
    }
}
