// Stand-in for the Unity engine: Collision and ContactPoint (made by the host or a test; no contacts are computed).
// The public constructors below are stand-in additions: the host or a test builds a Collision and
// sends OnCollisionEnter itself.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider m_Collider;
        private readonly Vector3 m_RelativeVelocity;
        private readonly Vector3 m_Impulse;
        private readonly ContactPoint[] m_Contacts;

        // Stand-in addition. collider: the other collider. Without contacts, one contact is made at
        // the other collider's bounds centre with an up normal.
        public Collision(Collider collider, Vector3 relativeVelocity, Vector3 impulse, params ContactPoint[] contacts)
        {
            m_Collider = collider;
            m_RelativeVelocity = relativeVelocity;
            m_Impulse = impulse;
            if (contacts == null || contacts.Length == 0)
            {
                Vector3 at = collider != null ? collider.bounds.center : Vector3.zero;
                contacts = new[] { new ContactPoint(at, Vector3.up, null) };
            }
            m_Contacts = contacts;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public ContactPoint[] contacts
        {
            get { return m_Contacts; }
        }

        // The other body's object when the collider belongs to a Rigidbody, else the collider's.
        public GameObject gameObject
        {
            get
            {
                if (m_Collider == null)
                    return null;
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.gameObject : m_Collider.gameObject;
            }
        }

        public Vector3 impulse
        {
            get { return m_Impulse; }
        }

        public Vector3 relativeVelocity
        {
            get { return m_RelativeVelocity; }
        }
    }

    public struct ContactPoint
    {
        private readonly Vector3 m_Point;
        private readonly Vector3 m_Normal;
        private readonly Collider m_ThisCollider;

        // Stand-in addition, for the host or a test.
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider)
        {
            m_Point = point;
            m_Normal = normal;
            m_ThisCollider = thisCollider;
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
        }

        public Collider thisCollider
        {
            get { return m_ThisCollider; }
        }
    }
}
