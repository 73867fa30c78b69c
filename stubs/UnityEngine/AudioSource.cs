// Stand-in for the Unity engine: AudioBehaviour and AudioSource (no sound; isPlaying is tracked).
// A source reports isPlaying from Play until Stop, or until its clip's length has passed (unscaled time)
// when not looping. Pause holds it (isPlaying false) until UnPause goes on from where it was.
namespace UnityEngine
{
    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_IgnoreListenerPause;
        [SerializeField] private int m_Priority = 128;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private float m_MinDistance = 1f;
        [SerializeField] private float m_MaxDistance = 500f;

        private bool m_Playing;
        private float m_PlayStart;
        private float m_OneShotEnd = float.NegativeInfinity;
        private bool m_Paused;
        private float m_PausedAt;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // Kept only: the stand-in does not start sources on enable.
        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool ignoreListenerPause
        {
            get { return m_IgnoreListenerPause; }
            set { m_IgnoreListenerPause = value; }
        }

        public int priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = value; }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        public bool isPlaying
        {
            get
            {
                // A disabled or inactive source only hides its play state here, because m_Playing
                // is kept: once re-enabled, it reports playing again while the clip's time has not
                // run out. Unity stops a source when it is disabled.
                if (!isActiveAndEnabled || m_Paused)
                    return false;
                float now = Time.unscaledTime;
                if (now <= m_OneShotEnd)
                    return true;
                if (!m_Playing || m_Clip == null)
                    return false;
                if (m_Loop)
                    return true;
                // The stub AudioClip's length is 0, unlike a real Unity clip. So with a nonzero
                // pitch, a non-looping Play reports playing only until unscaled time moves past
                // the moment Play was called.
                return (now - m_PlayStart) * Mathf.Abs(m_Pitch) <= m_Clip.length;
            }
        }

        // Starts the clip from the beginning (nothing without a clip).
        public void Play()
        {
            m_Playing = m_Clip != null;
            m_PlayStart = Time.unscaledTime;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!isPlaying)
                return;
            m_Paused = true;
            m_PausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!m_Paused)
                return;
            m_Paused = false;
            float held = Time.unscaledTime - m_PausedAt;
            m_PlayStart += held;
            if (m_OneShotEnd > float.NegativeInfinity)
                m_OneShotEnd += held;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
                return;
            float p = Mathf.Abs(m_Pitch);
            float end = Time.unscaledTime + (p > 0f ? clip.length / p : float.PositiveInfinity);
            m_OneShotEnd = Mathf.Max(m_OneShotEnd, end);
        }
    }
}
