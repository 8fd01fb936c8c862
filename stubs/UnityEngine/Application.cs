// Stand-in for Unity (UnityEngine): Application, Debug and Screen.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get { return Engine.DataPath; } }
        /// <summary>
        /// Fixed at false in this stub, as in a built player, while Unity gives true when running
        /// inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string lastOpenedURL { get; internal set; }

        /// <summary>
        /// Only records the URL here, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; }

        internal static void Log(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type != LogType.Log)
            {
                Console.Error.WriteLine(type + ": " + text);
            }
            Application.Log(text, "", type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable in this stub, while Unity's Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
