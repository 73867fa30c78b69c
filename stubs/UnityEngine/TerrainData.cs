// Stand-in for the Unity engine: TerrainData (plain: a size and one texture layer covering everything).
namespace UnityEngine
{
    public sealed class TerrainData : Object
    {
        private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);
        private int m_AlphamapResolution = 512;

        public TerrainData()
        {
        }

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public int alphamapWidth { get { return m_AlphamapResolution; } }
        public int alphamapHeight { get { return m_AlphamapResolution; } }
        public int alphamapLayers { get { return 1; } }

        // [height, width, layers]: the single layer has full weight everywhere.
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] maps = new float[height, width, alphamapLayers];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    maps[i, j, 0] = 1f;
            return maps;
        }
    }
}
