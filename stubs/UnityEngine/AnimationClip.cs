// Stand-in for the Unity engine: Motion and AnimationClip (a placeholder clip: one second long, no curves).
namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        public float length
        {
            get { return 1f; }
        }
    }
}
