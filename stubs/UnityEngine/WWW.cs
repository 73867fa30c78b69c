// Stand-in for the Unity engine: WWW (no network: a file:// request reads the file it names, what follows '?' left
// out; any other request is done at once and failed, with no data).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly string m_Url;
        private readonly byte[] m_Bytes;

        public WWW(string url)
        {
            m_Url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = new Uri(url.Split('?')[0]).LocalPath;
                if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
            }
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return m_Bytes != null ? null : "Cannot resolve destination host"; } }
        public string text { get { return m_Bytes != null ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
        public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }

        public override bool keepWaiting { get { return false; } }
    }
}
