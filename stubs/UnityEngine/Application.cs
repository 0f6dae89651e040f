// Stand-in for UnityEngine.Application, Time, Screen, Debug and Security (Unity engine): the player's state, clock and log.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, PS3 = 9, XBOX360 = 10, PS4 = 25, XboxOne = 27 }

    public static class Application
    {
        public static string loadedLevelName { get { return LevelLoader.s_Loaded; } }
        public static bool isLoadingLevel { get { return LevelLoader.IsLoading; } }
        /// <summary>
        /// These answers are fixed: never the editor, always playing, always LinuxPlayer and
        /// version "1.0", whereas Unity reports the real build.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool webSecurityEnabled { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Unity gives the player's data folder and a persistent per-product folder, but here these
        /// are the executable's folder and a fixed folder under the temp directory.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath { get { return Path.Combine(Path.GetTempPath(), "unity-persistent"); } }

        public static void Quit() { Engine.s_Quit = true; }
        public static void LoadLevel(string name) { LevelLoader.Queue(name, false); }
        public static void LoadLevelAdditive(string name) { LevelLoader.Queue(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return LevelLoader.Queue(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LevelLoader.Queue(name, true); }
        /// <summary>
        /// This only logs, while Unity opens the link in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Time
    {
        static float s_Time, s_Delta, s_Real;
        static int s_Frames;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_Delta; } }
        public static float unscaledDeltaTime { get { return s_Real; } }
        /// <summary>
        /// smoothDeltaTime, fixedTime and timeSinceLevelLoad just echo deltaTime and time, with no
        /// smoothing, no fixed step and no reset on level load.
        /// </summary>
        public static float smoothDeltaTime { get { return s_Delta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return s_Time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return s_Frames; } }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        public static float timeSinceLevelLoad { get { return s_Time; } }

        internal static void Advance(float dt)
        {
            s_Real = dt;
            s_Delta = dt * timeScale;
            s_Time += s_Delta;
            s_Frames++;
        }
        internal static void Reset() { s_Time = s_Delta = s_Real = 0f; s_Frames = 0; timeScale = 1f; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        /// <summary>
        /// The change takes effect at once here, while Unity applies a resolution switch when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();
        public static bool isDebugBuild { get { return true; } }

        static void Write(string prefix, object message)
        {
            lock (s_Lock) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }

    public sealed class Security
    {
        /// <summary>
        /// This answers true at once, while Unity fetched the policy from the host.
        /// </summary>
        public static bool PrefetchSocketPolicy(string ip, int atPort) { return true; }
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) { return true; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
