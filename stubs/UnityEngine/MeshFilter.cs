// Stand-in for the Unity engine: MeshFilter (holds the mesh a MeshRenderer uses).
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // Like Unity, this filter's own copy of the shared mesh, made on first use (a new mesh if there is none).
        // Ownership is kept on the mesh, so a clone of this filter makes a copy of its own.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                else if ((object)m_Mesh.m_OwnerFilter != this) m_Mesh = m_Mesh.Copy();
                m_Mesh.m_OwnerFilter = this;
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                if (value != null) value.m_OwnerFilter = this;
            }
        }
    }
}
