// Stand-in for UnityEngine.Debug, ILogHandler, Logger and LogType; the default handler prints to the console.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);

        void LogException(Exception exception, Object context);
    }

    public class Logger : ILogHandler
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
        }

        public ILogHandler logHandler { get; set; }

        public bool logEnabled { get; set; } = true;

        public void Log(LogType logType, object message, Object context = null)
        {
            // Only logEnabled gates output here, while Unity's Logger also drops log types that
            // filterLogType excludes.
            if (logEnabled) logHandler.LogFormat(logType, context, "{0}", GetString(message));
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (logEnabled) logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler.LogException(exception, context);
        }

        static string GetString(object message)
        {
            if (message == null) return "Null";
            return message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
        }
    }

    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string text = string.Format(format, args);
            if (logType == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine(logType + ": " + text);
        }

        public void LogException(Exception exception, Object context) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger(new ConsoleLogHandler());

        internal static void Reset()
        {
            unityLogger.logHandler = new ConsoleLogHandler();
            unityLogger.logEnabled = true;
        }

        public static bool isDebugBuild => EngineLoop.DebugBuild;

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);

        public static void Log(object message, Object context) => unityLogger.Log(LogType.Log, message, context);

        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);

        public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, message, context);

        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);

        public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, message, context);

        public static void LogException(Exception exception) => unityLogger.LogException(exception, null);

        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, null, format, args);

        public static void LogWarningFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, null, format, args);

        public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, null, format, args);
    }
}
