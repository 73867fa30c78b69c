// Stand-in for the Unity engine: ParticleSystemRenderer (settings kept; nothing is drawn).
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
        [SerializeField] private float m_LengthScale = 2f;

        public float lengthScale { get { return m_LengthScale; } set { m_LengthScale = value; } }
    }
}
