// Stand-in for the Unity engine: Material (shader and property values kept; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");

        private Shader m_Shader;
        private Vector2 m_MainTextureOffset;
        // Property values by Shader.PropertyToID id: Color, float or int.
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        // The renderer this material is the own copy of (see Renderer.material), if any.
        internal Renderer m_OwnerRenderer;

        // A blank material, as Resources hands out for art it does not have.
        internal Material()
        {
            m_Shader = Shader.Find("Standard");
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_MainTextureOffset = source.m_MainTextureOffset;
            foreach (KeyValuePair<int, object> pair in source.m_Values) m_Values[pair.Key] = pair.Value;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        // "_Color", white until set.
        public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }

        public Vector2 mainTextureOffset { get { return m_MainTextureOffset; } set { m_MainTextureOffset = value; } }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID)
        {
            object value;
            return m_Values.TryGetValue(nameID, out value) && value is Color ? (Color)value : new Color(1f, 1f, 1f, 1f);
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID)
        {
            object value;
            if (!m_Values.TryGetValue(nameID, out value)) return 0f;
            return value is int ? (int)value : value is float ? (float)value : 0f;
        }

        public void SetInt(string name, int value) { SetInt(Shader.PropertyToID(name), value); }
        public void SetInt(int nameID, int value) { m_Values[nameID] = value; }
        public int GetInt(string name) { return GetInt(Shader.PropertyToID(name)); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
    }
}
