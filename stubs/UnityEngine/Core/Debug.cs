// Stand-in for the Unity engine (UnityEngine): Debug — the console (stdout; exceptions to stderr); drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        /// <summary>
        /// Unity's Debug.Break pauses the editor; this stub does nothing.
        /// </summary>
        public static void Break() { }
        public static void DebugBreak() { }
    }
}
