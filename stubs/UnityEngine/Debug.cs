// Stand-in for the Unity engine: Debug and its logger. Messages go to the console (stdout) as
// "[Log] msg", "[Warning] msg", "[Error] msg", "[Exception] ..."; lines are not drawn.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    /// <summary>
    /// Has only logEnabled, unlike Unity's ILogger, which also has logHandler and filterLogType.
    /// </summary>
    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
    }

    internal sealed class ConsoleLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        /// <summary>
        /// Context is ignored here, unlike Unity, which links the message to that object in the
        /// Console.
        /// </summary>
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (!logEnabled) return;
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            string tag = logType == LogType.Log ? "Log" : logType == LogType.Warning ? "Warning"
                : logType == LogType.Exception ? "Exception" : "Error";
            Console.WriteLine("[" + tag + "] " + text);
        }

        public void LogException(Exception exception, Object context)
        {
            if (!logEnabled) return;
            Console.WriteLine("[Exception] " + exception);
        }
    }

    public class Debug
    {
        private static readonly ILogger s_Logger = new ConsoleLogger();

        public static ILogger unityLogger { get { return s_Logger; } }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            s_Logger.LogFormat(LogType.Log, null, "{0}", Text(message));
        }

        public static void Log(object message, Object context)
        {
            s_Logger.LogFormat(LogType.Log, context, "{0}", Text(message));
        }

        public static void LogWarning(object message)
        {
            s_Logger.LogFormat(LogType.Warning, null, "{0}", Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            s_Logger.LogFormat(LogType.Warning, context, "{0}", Text(message));
        }

        public static void LogError(object message)
        {
            s_Logger.LogFormat(LogType.Error, null, "{0}", Text(message));
        }

        public static void LogError(object message, Object context)
        {
            s_Logger.LogFormat(LogType.Error, context, "{0}", Text(message));
        }

        public static void LogException(Exception exception)
        {
            s_Logger.LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            s_Logger.LogException(exception, context);
        }

        /// <summary>
        /// Draws nothing, as do both DrawRay overloads, unlike Unity, which shows lines in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
