// Stand-in for the Unity engine: SkinnedMeshRenderer (keeps its mesh; nothing is drawn).
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        internal override Bounds LocalBounds()
        {
            return m_Mesh != null ? m_Mesh.bounds : base.LocalBounds();
        }
    }
}
