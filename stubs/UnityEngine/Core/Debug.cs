// Stand-in for UnityEngine.Debug: writes to Console.Out and raises Application.logMessageReceived with the LogType.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message, null); }
        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to select that object when the
        /// console entry is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.Out.WriteLine(prefix + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }
}
