// Stand-in for the Unity engine: WWW (no network: every request is done at once and failed, with no data).
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly string m_Url;

        public WWW(string url)
        {
            m_Url = url;
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return "Cannot resolve destination host"; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }

        public override bool keepWaiting { get { return false; } }
    }
}
