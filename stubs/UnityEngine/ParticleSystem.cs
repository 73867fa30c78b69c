// Stand-in for the Unity engine: ParticleSystem (no particles are simulated; play state and timing are kept).
using System;

namespace UnityEngine
{
    // Timing follows Unity: a system plays for `duration` (wrapping when looping), and once emission ends,
    // by Stop() or at the end of a non-looping cycle, the last particles stay alive for startLifetime.
    // Time is scaled game time. Deactivating the object kills the system; activating it (or making it
    // on an active object) plays it from the start when playOnAwake is set.
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private float m_StartSize = 1f;
        [SerializeField] private float m_StartSpeed = 5f;
        [SerializeField] private Color m_StartColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private float m_ShapeRadius = 1f;

        private bool m_Emitting;
        private float m_ParticlesLeft;   // seconds the last particles live on once emission has ended
        private bool m_StopCalled;
        private bool m_Paused;
        private float m_Time;
        private float m_LastClock = float.NaN;

        // The object coming on plays the system from the start (when playOnAwake); going off kills it.
        internal override void EngineEnable()
        {
            Sync();
            Kill();
            if (m_PlayOnAwake) PlaySelf();
        }

        internal override void EngineDisable()
        {
            Sync();
            Kill();
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public float radius
            {
                get { return m_System.m_ShapeRadius; }
                set { m_System.m_ShapeRadius = value; }
            }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        [Obsolete("loop property is deprecated. Use main.loop instead.")]
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        [Obsolete("playOnAwake property is deprecated. Use main.playOnAwake instead.")]
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        [Obsolete("startColor property is deprecated. Use main.startColor instead.")]
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

        [Obsolete("startLifetime property is deprecated. Use main.startLifetime instead.")]
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }

        [Obsolete("startSize property is deprecated. Use main.startSize instead.")]
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }

        [Obsolete("startSpeed property is deprecated. Use main.startSpeed instead.")]
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }

        // Playing: started, not paused and not stopped, and not yet finished.
        public bool isPlaying { get { Sync(); return Alive && !m_Paused && !m_StopCalled; } }

        // Playback position in seconds within the current cycle.
        public float time { get { Sync(); return Alive ? m_Time : 0f; } set { Sync(); m_Time = Mathf.Clamp(value, 0f, m_Duration); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { ForEach(withChildren, ps => ps.PlaySelf()); }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { ForEach(withChildren, ps => ps.StopSelf()); }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { ForEach(withChildren, ps => { if (ps.Alive) ps.m_Paused = true; }); }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { ForEach(withChildren, ps => ps.m_ParticlesLeft = 0f); }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            bool alive = false;
            ForEach(withChildren, ps => alive |= ps.Alive);
            return alive;
        }

        private bool Alive { get { return m_Emitting || m_ParticlesLeft > 0f; } }

        private void PlaySelf()
        {
            if (m_Paused && Alive)
            {
                m_Paused = false;
                return;
            }
            if (m_Emitting && !m_StopCalled) return;
            m_Paused = false;
            m_StopCalled = false;
            m_Emitting = true;
            m_Time = 0f;
        }

        private void StopSelf()
        {
            m_Paused = false;
            if (m_Emitting)
            {
                m_Emitting = false;
                m_ParticlesLeft = m_StartLifetime;
            }
            m_StopCalled = true;
        }

        private void Kill()
        {
            m_Emitting = false;
            m_ParticlesLeft = 0f;
            m_Paused = false;
            m_StopCalled = false;
        }

        // Brings the state up to the current game time (time passes only while the object is active).
        private void Sync()
        {
            float clock = Time.time;
            float dt = float.IsNaN(m_LastClock) ? 0f : Math.Max(0f, clock - m_LastClock);
            m_LastClock = clock;

            GameObject go = gameObject;
            if (go == null || !go.activeInHierarchy || m_Paused || dt <= 0f) return;

            if (m_Emitting)
            {
                m_Time += dt;
                if (m_Time >= m_Duration)
                {
                    if (m_Loop && m_Duration > 0f)
                    {
                        m_Time %= m_Duration;
                    }
                    else
                    {
                        m_ParticlesLeft = m_StartLifetime - (m_Time - m_Duration);
                        m_Time = m_Duration;
                        m_Emitting = false;
                    }
                }
            }
            else if (m_ParticlesLeft > 0f)
            {
                m_ParticlesLeft -= dt;
            }
        }

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren)
            {
                Sync();
                action(this);
                return;
            }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.Sync();
                action(ps);
            }
        }
    }
}
