// Stand-in for the Unity engine: Rigidbody (velocity moves the transform each fixed step; gravity is NOT simulated).
// Angular velocity turns it; forces change the velocity at once. Gravity, collisions, drag and joints are
// not simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private static readonly List<Rigidbody> all = new List<Rigidbody>();
        private static readonly System.Action stepHook = StepAll;

        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;
        [SerializeField] private float m_MaxAngularVelocity = 7f;
        [SerializeField] private Vector3 m_CenterOfMass = new Vector3(0f, 0f, 0f);
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;

        // Scene bodies join the fixed step when first awakened.
        internal override void EngineAwake()
        {
            all.Add(this);
            if (!EngineLoop.PhysicsStep.Contains(stepHook))
                EngineLoop.PhysicsStep.Add(stepHook);
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        // Radians per second, world space.
        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Mathf.Max(value, 1e-7f); }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        // Kept only: the stand-in does not apply gravity.
        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public float maxAngularVelocity
        {
            get { return m_MaxAngularVelocity; }
            set { m_MaxAngularVelocity = value; }
        }

        // Kept only (local space).
        public Vector3 centerOfMass
        {
            get { return m_CenterOfMass; }
            set { m_CenterOfMass = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            // Moves the transform at once. In Unity, setting Rigidbody.position updates the
            // transform only after the next physics step.
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position)
        {
            // Also immediate here, while Unity carries out MovePosition during the next physics
            // step.
            transform.position = position;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            ApplyForce(transform.rotation * force, mode);
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            AddRelativeTorque(torque, ForceMode.Force);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            ApplyTorque(transform.rotation * torque, mode);
        }

        public void AddRelativeTorque(float x, float y, float z)
        {
            AddRelativeTorque(new Vector3(x, y, z), ForceMode.Force);
        }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            AddRelativeTorque(new Vector3(x, y, z), mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }

        // Pushes away from the explosion (moved down by upwardsModifier), fading linearly to zero at
        // the radius; a radius of 0 gives the full force at any distance.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 bodyPos = transform.position;
            float distance = (bodyPos - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
                return;
            Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 dir = bodyPos - from;
            if (dir.sqrMagnitude < 1e-12f)
                dir = new Vector3(0f, 1f, 0f);
            float fade = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            ApplyForce(dir.normalized * (explosionForce * fade), mode);
        }

        // Force/mass*dt (Force), force*dt (Acceleration), force/mass (Impulse), force (VelocityChange).
        private void ApplyForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic)
                return;
            m_Velocity = m_Velocity + VelocityChange(force, mode);
        }

        // The inertia is taken as the mass (no inertia tensor is computed).
        private void ApplyTorque(Vector3 torque, ForceMode mode)
        {
            if (m_IsKinematic)
                return;
            m_AngularVelocity = m_AngularVelocity + VelocityChange(torque, mode);
        }

        private Vector3 VelocityChange(Vector3 value, ForceMode mode)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Acceleration: return value * dt;
                case ForceMode.Impulse: return value / m_Mass;
                case ForceMode.VelocityChange: return value;
                default: return value * (dt / m_Mass);
            }
        }

        private static void StepAll()
        {
            float dt = Time.fixedDeltaTime;
            for (int i = all.Count - 1; i >= 0; i--)
            {
                Rigidbody body = all[i];
                if (body == null)
                {
                    all.RemoveAt(i);
                    continue;
                }
                if (!body.m_IsKinematic && LiveObjects.IsLive(body))
                    body.Step(dt);
            }
        }

        private void Step(float dt)
        {
            int c = (int)m_Constraints;
            Vector3 v = m_Velocity;
            v = new Vector3((c & 2) != 0 ? 0f : v.x, (c & 4) != 0 ? 0f : v.y, (c & 8) != 0 ? 0f : v.z);
            Vector3 w = m_AngularVelocity;
            w = new Vector3((c & 16) != 0 ? 0f : w.x, (c & 32) != 0 ? 0f : w.y, (c & 64) != 0 ? 0f : w.z);
            if (w.magnitude > m_MaxAngularVelocity)
                w = w.normalized * m_MaxAngularVelocity;
            m_Velocity = v;
            m_AngularVelocity = w;

            Transform t = transform;
            if (v.sqrMagnitude > 0f)
                t.position = t.position + v * dt;
            float speed = w.magnitude;
            if (speed > 0f)
                t.rotation = Quaternion.AngleAxis(speed * dt * 57.29578f, w / speed) * t.rotation;
        }
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        /// <summary>
        /// Unity also names FreezePositionX, FreezePositionY and FreezePositionZ (2, 4 and 8). Here
        /// they exist only as the bits of this value, which Step reads one by one.
        /// </summary>
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }
}
