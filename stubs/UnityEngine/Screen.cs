// Stand-in for the Unity engine: Screen (device values that the host or a test sets).
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        // 0 means unknown, as Unity reports on such devices.
        public static float dpi { get; set; }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        Landscape = 3
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
