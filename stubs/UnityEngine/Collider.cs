// Stand-in for the Unity engine: Collider (world bounds from the transform; no contacts are computed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        // The scene's colliders (added when first awakened); Physics queries walk this list and drop
        // destroyed ones.
        internal static readonly List<Collider> all = new List<Collider>();

        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        internal override void EngineAwake()
        {
            all.Add(this);
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The Rigidbody on this object or the nearest one up the parents.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 min, max;
                GetWorldBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // World axis-aligned box of the collider; a plain Collider is a point at its transform.
        internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }

        // World box of a local box (center, half size) through the transform (rotation and scale).
        internal void LocalBoxToWorld(Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    center.x + ((i & 1) == 0 ? -half.x : half.x),
                    center.y + ((i & 2) == 0 ? -half.y : half.y),
                    center.z + ((i & 4) == 0 ? -half.z : half.z));
                Vector3 w = t.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
            }
        }

        // World box of a local sphere: the radius grows with the largest scale axis.
        internal void LocalSphereToWorld(Vector3 center, float radius, out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(center);
            float scale = Mathf.Max(Mathf.Max(
                (t.TransformPoint(center + new Vector3(1f, 0f, 0f)) - c).magnitude,
                (t.TransformPoint(center + new Vector3(0f, 1f, 0f)) - c).magnitude),
                (t.TransformPoint(center + new Vector3(0f, 0f, 1f)) - c).magnitude);
            float r = Mathf.Abs(radius) * scale;
            Vector3 e = new Vector3(r, r, r);
            min = c - e;
            max = c + e;
        }
    }
}
