// Part of the stand-in for the Unity engine: Application, Time, Screen, SystemInfo and their enums.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_DataPath;

        public static event LogCallback logMessageReceived;

        internal static void Reset()
        {
            s_DataPath = EngineHost.ResourcesDir != null ? Path.GetDirectoryName(EngineHost.ResourcesDir) : null;
            runInBackground = false;
            targetFrameRate = -1;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null) cb(condition, stackTrace, type);
        }

        /// <summary>
        /// Fixed values, unlike Unity, which reports the running platform and whether it runs in
        /// the editor.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static bool isEditor { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Unity's dataPath is read-only; this one can be set.
        /// </summary>
        public static string dataPath { get { return s_DataPath; } set { s_DataPath = value; } }
        public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsDir; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDir; } }
        /// <summary>
        /// Same folder as persistentDataPath, while Unity gives a separate cache folder.
        /// </summary>
        public static string temporaryCachePath { get { return EngineHost.PersistentDir; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void Quit() { EngineHost.QuitRequested = true; }

        /// <summary>
        /// Does nothing, whereas Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { }
    }

    public static class Time
    {
        static float s_Time, s_DeltaTime, s_UnscaledTime, s_Realtime;
        static int s_FrameCount;

        internal static void Reset()
        {
            s_Time = 0f;
            s_DeltaTime = 0f;
            s_UnscaledTime = 0f;
            s_Realtime = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = EngineHost.FrameTime;
        }

        internal static void Advance(float dt)
        {
            s_FrameCount++;
            s_UnscaledTime += dt;
            s_Realtime += dt;
            s_DeltaTime = dt * timeScale;
            s_Time += s_DeltaTime;
        }

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        /// <summary>
        /// Returns deltaTime unsmoothed, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        /// <summary>
        /// Always the constant frame length, whatever dt Advance was given.
        /// </summary>
        public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
        public static float fixedTime { get { return s_Time; } }
        public static float fixedDeltaTime { get; set; } = EngineHost.FrameTime;
        /// <summary>
        /// Never restarts on scene load, unlike Unity.
        /// </summary>
        public static float timeSinceLevelLoad { get { return s_Time; } }
        /// <summary>
        /// Grows by the simulated steps, not by the wall clock Unity uses.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Realtime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        internal static void Reset()
        {
            width = 720;
            height = 1280;
            orientation = ScreenOrientation.Portrait;
        }

        /// <summary>
        /// Settable here; Unity's Screen.width and height are read-only.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get { return 320f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
        public static string deviceModel { get { return "Stand-in"; } }
        public static string deviceName { get { return "Stand-in"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
