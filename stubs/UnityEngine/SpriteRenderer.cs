// Stand-in for the Unity engine: SpriteRenderer (keeps sprite and colour; nothing is drawn).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        internal override Bounds LocalBounds()
        {
            return m_Sprite != null ? m_Sprite.bounds : base.LocalBounds();
        }
    }
}
