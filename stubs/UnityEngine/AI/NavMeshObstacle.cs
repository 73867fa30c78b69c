// Stand-in for the Unity engine: NavMeshObstacle (kept only; there is no navmesh to carve).
namespace UnityEngine.AI
{
    public sealed class NavMeshObstacle : Behaviour
    {
        [SerializeField] private bool m_CarveOnlyStationary = true;

        public bool carveOnlyStationary
        {
            get { return m_CarveOnlyStationary; }
            set { m_CarveOnlyStationary = value; }
        }
    }
}
