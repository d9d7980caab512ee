// Stand-in for UnityEngine: Debug, the log, written to the console.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Writes to standard output and standard error, unlike Unity, which sends every message to its
    /// own console and log file.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Format(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + Format(message));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Format(message));
        }

        // Exceptions thrown by scripts called from the engine (messages, coroutines, Invoke) land here.
        internal static void LogExceptionInternal(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.Error.WriteLine("Exception: " + e);
        }

        private static string Format(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            return message.ToString();
        }
    }
}
