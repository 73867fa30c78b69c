// Stand-in for the Unity engine: AsyncOperation (a scene load that happens at the end of the frame).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : 0f; } }

        // Kept only: the load is not held back by it.
        public bool allowSceneActivation { get; set; } = true;
    }
}
