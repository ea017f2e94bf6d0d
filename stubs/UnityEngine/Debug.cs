// Stand-in for the Unity engine's Debug (UnityEngine): each log is one line on standard error.
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }

        public static void LogException(Exception exception)
        {
            var at = (exception.StackTrace ?? "").Split('\n')[0].Trim();
            Write(exception.GetType().Name + ": " + exception.Message + " " + at);
        }

        static void Write(object message)
        {
            Console.Error.WriteLine((message == null ? "Null" : message.ToString()).Replace("\r", "").Replace('\n', ' '));
        }
    }
}
