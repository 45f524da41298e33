// Stand-in for the Unity engine: the console (standard output; errors to standard error).
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// Every overload that takes a context drops it in this stub. In Unity, clicking the logged
        /// message in the editor's console highlights that context object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, Format(format, args)); }

        static string Format(string format, object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }

        static readonly object gate = new object();

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                if (type == LogType.Log)
                    Console.Out.WriteLine(text);
                else
                    Console.Error.WriteLine(type + ": " + text);
            }
            Application.RaiseLog(text, message is Exception e ? e.StackTrace : "", type);
        }
    }
}
