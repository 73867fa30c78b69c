// Stand-in for the Unity engine: CapsuleCollider (center, radius, height and direction give its world bounds).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = new Vector3(0f, 0f, 0f);
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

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

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        // 0, 1, 2: the capsule's long axis is local X, Y or Z.
        public int direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            float r = Mathf.Abs(m_Radius);
            float along = Mathf.Max(Mathf.Abs(m_Height) * 0.5f, r);
            Vector3 half = new Vector3(
                m_Direction == 0 ? along : r,
                m_Direction == 1 ? along : r,
                m_Direction == 2 ? along : r);
            LocalBoxToWorld(m_Center, half, out min, out max);
        }
    }
}
