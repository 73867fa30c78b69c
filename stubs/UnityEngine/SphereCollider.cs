// Stand-in for the Unity engine: SphereCollider (center and radius give its world bounds).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = new Vector3(0f, 0f, 0f);
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            LocalSphereToWorld(m_Center, m_Radius, out min, out max);
        }
    }
}
