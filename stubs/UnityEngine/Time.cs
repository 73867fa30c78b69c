// Stand-in for the Unity engine: Time (simulated: advanced by EngineLoop.RunFrame, never the wall clock).
namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time;           // scaled, at the frame
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;
        internal static int s_FrameCount;
        private static float s_FixedDeltaTime = 0.02f;
        private static float s_TimeScale = 1f;

        // Inside FixedUpdate (and the physics step) time and deltaTime are the fixed step's, as in Unity.
        public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frameTime)
        {
            s_UnscaledDeltaTime = frameTime;
            // Unlike Unity, which limits deltaTime to maximumDeltaTime (a third of a second by
            // default), nothing caps the step here: a 1 s frame at timeScale 1 gives deltaTime 1.
            s_DeltaTime = frameTime * s_TimeScale;
            s_UnscaledTime += frameTime;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        internal static void ResetAll()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            s_FrameCount = 0;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
        }
    }
}
