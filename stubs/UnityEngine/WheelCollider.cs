// Stand-in for the Unity engine: WheelCollider and WheelHit (settings kept; no wheel simulation).
// No tyre or suspension is simulated, so a wheel never touches the ground.
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = new Vector3(0f, 0f, 0f);
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_SuspensionDistance = 0.3f;
        [SerializeField] private float m_ForceAppPointDistance;
        [SerializeField] private JointSpring m_SuspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        private float m_MotorTorque;
        private float m_BrakeTorque;
        private float m_SteerAngle;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float suspensionDistance
        {
            get { return m_SuspensionDistance; }
            set { m_SuspensionDistance = value; }
        }

        public float forceAppPointDistance
        {
            get { return m_ForceAppPointDistance; }
            set { m_ForceAppPointDistance = value; }
        }

        public JointSpring suspensionSpring
        {
            get { return m_SuspensionSpring; }
            set { m_SuspensionSpring = value; }
        }

        public float motorTorque
        {
            get { return m_MotorTorque; }
            set { m_MotorTorque = value; }
        }

        public float brakeTorque
        {
            get { return m_BrakeTorque; }
            set { m_BrakeTorque = value; }
        }

        public float steerAngle
        {
            get { return m_SteerAngle; }
            set { m_SteerAngle = value; }
        }

        // The body's mass shared evenly by the wheels under it (0 without a body).
        public float sprungMass
        {
            get
            {
                Rigidbody body = attachedRigidbody;
                if (body == null)
                    return 0f;
                WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>(true);
                return body.mass / Mathf.Max(1, wheels.Length);
            }
        }

        // Turns per minute if the wheel rolled without slip at the body's speed along the wheel's forward.
        public float rpm
        {
            get
            {
                Rigidbody body = attachedRigidbody;
                if (body == null || m_Radius <= 0f)
                    return 0f;
                float speed = Vector3.Dot(body.velocity, transform.forward);
                return speed / (2f * Mathf.PI * m_Radius) * 60f;
            }
        }

        // No ground contact is simulated.
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return false;
        }

        // The wheel's centre and its rotation turned by the steer angle.
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(m_Center);
            quat = transform.rotation * Quaternion.Euler(0f, m_SteerAngle, 0f);
        }

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            LocalSphereToWorld(m_Center, m_Radius, out min, out max);
        }
    }

    public struct WheelHit
    {
        private float m_ForwardSlip;
        private float m_SidewaysSlip;

        public float forwardSlip
        {
            get { return m_ForwardSlip; }
            set { m_ForwardSlip = value; }
        }

        public float sidewaysSlip
        {
            get { return m_SidewaysSlip; }
            set { m_SidewaysSlip = value; }
        }
    }
}
