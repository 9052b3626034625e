// Stand-in for the engine's Debug: log lines to the console (warnings prefixed "WARNING: ",
// errors "ERROR: "), also raised as EngineHost.LogReceived for tests; a release player (not a
// debug build), so the game's debug-only logs stay quiet and its release checks run.
namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            EngineHost.WriteLog("Log", "", message);
        }

        public static void LogWarning(object message)
        {
            EngineHost.WriteLog("Warning", "WARNING: ", message);
        }

        public static void LogError(object message)
        {
            EngineHost.WriteLog("Error", "ERROR: ", message);
        }
    }
}
