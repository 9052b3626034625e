// Stand-in for the engine's Time: simulated frame time. Every frame lasts 1/30 s of real time,
// scaled by timeScale for game time; EngineHost.Step advances it at the end of the frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 30f;

        internal static double s_time;
        internal static double s_realtime;
        internal static int s_frameCount;
        static float s_timeScale = 1f;

        public static float deltaTime
        {
            get { return FrameStep * s_timeScale; }
        }

        public static float time
        {
            get { return (float)s_time; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_realtime; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            s_time += FrameStep * s_timeScale;
            s_realtime += FrameStep;
            s_frameCount++;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_realtime = 0;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
