// Stand-in for the Unity engine: Application. What Unity reads from the device has a public setter here
// (defaults: Android, English, not reachable); Quit goes to EngineLoop.Quit.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Unknown = 42
    }

    public class Application
    {
        private static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        private static string s_DataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "Data");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static string identifier { get; set; } = "com.example.game";
        public static bool isPlaying { get { return true; } }

        // A folder (made on first use).
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; }
            set { s_PersistentDataPath = value; }
        }

        public static string dataPath
        {
            get { return s_DataPath; }
            set { s_DataPath = value; }
        }

        // No browser: the address is only written to the log.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }
    }
}
