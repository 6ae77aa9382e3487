// Stand-in for the Unity engine's API (UnityEngine.Debug, LogType): log lines to the console.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        /// <summary>
        /// Unity also defines Assert = 1; this stub does not.
        /// </summary>
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message, null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context)
        {
            // The context is ignored here, unlike Unity, which links the log entry to that object.
            LogException(exception);
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text + (stackTrace == null ? "" : "\n" + stackTrace));
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }
}
