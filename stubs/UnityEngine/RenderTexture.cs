// Stand-in for the Unity engine: RenderTexture (size and format kept; nothing is rendered into it).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private int m_Depth;
        private RenderTextureFormat m_Format;
        private RenderTextureReadWrite m_ReadWrite;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
            m_Depth = depth;
            m_Format = format;
            m_ReadWrite = readWrite;
        }

        public int depth { get { return m_Depth; } set { m_Depth = value; } }
        public RenderTextureFormat format { get { return m_Format; } set { m_Format = value; } }

        // No GPU memory is held, so there is nothing to free.
        public void Release()
        {
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }
}
