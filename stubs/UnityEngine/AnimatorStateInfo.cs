// Stand-in for the Unity engine: AnimatorStateInfo and AnimatorClipInfo (what Animator reports of a state).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_ShortNameHash;
        private readonly float m_NormalizedTime;
        private readonly float m_Speed;

        internal AnimatorStateInfo(int shortNameHash, float normalizedTime, float speed)
        {
            m_ShortNameHash = shortNameHash;
            m_NormalizedTime = normalizedTime;
            m_Speed = speed;
        }

        public int shortNameHash
        {
            get { return m_ShortNameHash; }
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float speed
        {
            get { return m_Speed; }
        }

        // True for the state's name, with or without its layer path ("Base Layer.Run" or "Run").
        public bool IsName(string name)
        {
            if (name == null)
                return false;
            int dot = name.LastIndexOf('.');
            string shortName = dot >= 0 ? name.Substring(dot + 1) : name;
            return Animator.StringToHash(shortName) == m_ShortNameHash;
        }
    }

    public struct AnimatorClipInfo
    {
        private readonly AnimationClip m_Clip;

        internal AnimatorClipInfo(AnimationClip clip)
        {
            m_Clip = clip;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }
    }
}
