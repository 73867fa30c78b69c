// Stand-in for the Unity engine: AnimatorControllerParameter (a parameter an Animator knows).
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        private readonly string m_Name;
        private readonly int m_NameHash;

        internal AnimatorControllerParameter(string name, int nameHash)
        {
            m_Name = name;
            m_NameHash = nameHash;
        }

        public string name
        {
            get { return m_Name; }
        }

        public int nameHash
        {
            get { return m_NameHash; }
        }
    }
}
