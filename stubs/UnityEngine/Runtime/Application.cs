// Stand-in for the Unity engine's API (UnityEngine.Application, RuntimePlatform): a desktop player by default.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get; private set; } = RuntimePlatform.WindowsPlayer;

        public static bool isEditor
        {
            // Fixed false, even after SetPlatform picks OSXEditor or WindowsEditor; Unity's
            // isEditor is true when running in the editor.
            get { return false; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Folder("UNITY_PERSISTENT_DATA_PATH", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Folder("UNITY_STREAMING_ASSETS_PATH", "streaming"); }
        }

        public static string dataPath
        {
            get { return Folder(null, "data"); }
        }

        // Host API (stand-in only): the last URL OpenURL was given.
        public static string lastOpenedURL { get; private set; }

        // Host API (stand-in only)
        public static void SetPlatform(RuntimePlatform value)
        {
            platform = value;
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened, unlike Unity, which passes the URL to the system; the call only
            // logs and records it.
            Debug.Log("Application.OpenURL: " + url);
            lastOpenedURL = url;
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            HostLoop.Quit();
        }

        private static string Folder(string variable, string name)
        {
            string set = variable == null ? null : Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(set) ? Path.Combine(Path.GetTempPath(), "salon-player", name) : set;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.WindowsPlayer;
            targetFrameRate = -1;
            lastOpenedURL = null;
        }
    }
}
