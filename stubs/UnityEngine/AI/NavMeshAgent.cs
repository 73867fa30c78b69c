// Stand-in for the Unity engine: NavMeshAgent (no navmesh: it moves straight to its destination at its speed).
// Each frame, after Update, an enabled agent that is not stopped moves along the straight line.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();
        private static readonly System.Action stepHook = StepAll;

        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_Acceleration = 8f;
        [SerializeField] private float m_AngularSpeed = 120f;
        [SerializeField] private float m_StoppingDistance;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_AvoidancePriority = 50;
        [SerializeField] private bool m_UpdatePosition = true;
        [SerializeField] private bool m_UpdateRotation = true;

        private bool m_HasPath;
        private Vector3 m_Destination;
        private bool m_IsStopped;
        private Vector3 m_Velocity;
        private bool m_HasSimulatedPosition;
        private Vector3 m_SimulatedPosition;

        // Scene agents join the per-frame pass when first awakened.
        internal override void EngineAwake()
        {
            all.Add(this);
            if (!EngineLoop.AfterUpdate.Contains(stepHook))
                EngineLoop.AfterUpdate.Add(stepHook);
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        /// <summary>
        /// Acceleration, angular speed, radius, height and avoidance priority are only kept here:
        /// the agent reaches full speed at once, turns instantly and does not avoid other agents,
        /// whereas Unity's agent accelerates, turns at these rates and avoids other agents.
        /// </summary>
        public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
        public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int avoidancePriority { get { return m_AvoidancePriority; } set { m_AvoidancePriority = value; } }
        public bool updatePosition { get { return m_UpdatePosition; } set { m_UpdatePosition = value; } }
        public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }
        public bool isStopped { get { return m_IsStopped; } set { m_IsStopped = value; } }

        // Everywhere is on the navmesh while the agent is enabled on an active object.
        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public bool hasPath
        {
            get { return m_HasPath; }
        }

        // Paths are found at once.
        public bool pathPending
        {
            get { return false; }
        }

        public NavMeshPathStatus pathStatus
        {
            // Fixed at PathComplete, whereas Unity reports a partial or invalid path when the
            // destination cannot be fully reached.
            get { return NavMeshPathStatus.PathComplete; }
        }

        public Vector3 pathEndPosition
        {
            get { return m_HasPath ? m_Destination : nextPosition; }
        }

        // Straight-line distance to the destination; 0 without a path.
        public float remainingDistance
        {
            get { return m_HasPath ? (m_Destination - nextPosition).magnitude : 0f; }
        }

        // The velocity of the last move.
        public Vector3 velocity
        {
            get { return m_Velocity; }
        }

        // Toward the destination at full speed until within the stopping distance.
        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath || m_IsStopped)
                    return Vector3.zero;
                Vector3 to = m_Destination - nextPosition;
                float d = to.magnitude;
                if (d <= Mathf.Max(m_StoppingDistance, 1e-4f))
                    return Vector3.zero;
                return to / d * m_Speed;
            }
        }

        // The agent's simulated position: the transform's while updatePosition is on.
        public Vector3 nextPosition
        {
            get
            {
                if (m_UpdatePosition || !m_HasSimulatedPosition)
                    return transform.position;
                return m_SimulatedPosition;
            }
            set
            {
                m_SimulatedPosition = value;
                m_HasSimulatedPosition = true;
                if (m_UpdatePosition)
                    transform.position = value;
            }
        }

        /// <summary>
        /// Always returns true and sets the path at once, whereas Unity returns false when the
        /// agent is not on a navmesh or the request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        /// <summary>
        /// Always returns true, whereas Unity returns false when the position is not near a
        /// navmesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_SimulatedPosition = newPosition;
            m_HasSimulatedPosition = true;
            m_HasPath = false;
            m_Velocity = Vector3.zero;
            return true;
        }

        private static void StepAll()
        {
            float dt = Time.deltaTime;
            for (int i = 0; i < all.Count; i++)
            {
                NavMeshAgent agent = all[i];
                if (agent == null)
                {
                    all.RemoveAt(i);
                    i--;
                    continue;
                }
                if (agent.enabled && LiveObjects.IsLive(agent))
                    agent.Step(dt);
            }
        }

        private void Step(float dt)
        {
            Vector3 from = nextPosition;
            Vector3 desired = desiredVelocity;
            if (dt <= 0f || desired.sqrMagnitude == 0f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Vector3 to = m_Destination - from;
            float distance = to.magnitude;
            float move = Mathf.Min(m_Speed * dt, Mathf.Max(0f, distance - m_StoppingDistance));
            Vector3 dir = to / distance;
            Vector3 next = from + dir * move;
            m_Velocity = dir * (move / dt);
            m_SimulatedPosition = next;
            m_HasSimulatedPosition = true;
            Transform t = transform;
            if (m_UpdatePosition)
                t.position = next;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (m_UpdateRotation && flat.sqrMagnitude > 1e-8f)
                t.rotation = Quaternion.LookRotation(flat);
        }
    }

    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }
}
