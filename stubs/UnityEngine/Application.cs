// Stand-in for the engine's Application, Screen, SystemInfo and SleepTimeout: a desktop player
// (not the editor, not a web player). Quit, OpenURL and ExternalCall are logged; LoadLevel*
// queue a level load that EngineHost runs at the end of the frame (there are no scene files: the
// host builds the level's objects in EngineHost.OnLevelLoad).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static string absoluteURL
        {
            get { return ""; }
        }

        public static string srcValue
        {
            get { return ""; }
        }

        // The folder of the running program, without a trailing separator.
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static bool runInBackground { get; set; }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Debug.Log("Application.Quit()");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }

        public static void LoadLevel(string name)
        {
            EngineHost.QueueLevelLoad(name, false);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return EngineHost.QueueLevelLoad(levelName, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            EngineHost.QueueLevelLoad(name, true);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return EngineHost.QueueLevelLoad(levelName, true);
        }
    }

    public static class Screen
    {
        internal const int DefaultWidth = 1024;
        internal const int DefaultHeight = 768;

        internal static int s_width = DefaultWidth;
        internal static int s_height = DefaultHeight;

        public static int width
        {
            get { return s_width; }
        }

        public static int height
        {
            get { return s_height; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return 4096; }
        }
    }
}
