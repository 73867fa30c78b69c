// Stand-in for the Unity engine: Terrain (plain: flat ground at height 0 under every point).
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        [SerializeField] private TerrainData m_TerrainData;
        [SerializeField] private float m_HeightmapPixelError = 5f;

        // The first enabled terrain on an active object, or null.
        public static Terrain activeTerrain
        {
            get
            {
                Terrain[] all = activeTerrains;
                return all.Length > 0 ? all[0] : null;
            }
        }

        public static Terrain[] activeTerrains
        {
            get
            {
                return System.Array.FindAll(Object.FindObjectsOfType<Terrain>(), t => t.isActiveAndEnabled);
            }
        }

        public TerrainData terrainData { get { return m_TerrainData; } set { m_TerrainData = value; } }
        public float heightmapPixelError { get { return m_HeightmapPixelError; } set { m_HeightmapPixelError = value; } }

        // Relative to the terrain's own position, like Unity; the plain terrain has no relief.
        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
