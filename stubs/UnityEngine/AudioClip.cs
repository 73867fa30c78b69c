// Stand-in for the Unity engine: AudioClip (a placeholder: no samples; its length is 0 seconds).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length
        {
            get { return 0f; }
        }
    }
}
