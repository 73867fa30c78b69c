// Stand-in for the Unity engine: Texture (a placeholder image with a size; no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;

        // A blank texture, as Resources hands out for art it does not have.
        protected internal Texture()
        {
        }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }
}
