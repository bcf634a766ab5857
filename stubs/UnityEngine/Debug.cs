// Stand-in for UnityEngine.Debug (Unity is not here): logs to standard error (and to
// Application.logMessageReceived); drawing calls draw nothing, as in a player build.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert, with value 1, which this stub leaves out.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        static void Write(LogType type, object message, string trace = "")
        {
            string text = message is null ? "Null" : message.ToString();
            string prefix = type == LogType.Log || type == LogType.Exception ? "" : type + ": ";
            Console.Error.WriteLine(prefix + text + (trace.Length > 0 ? "\n" + trace : ""));
            Application.RaiseLog(text, trace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
