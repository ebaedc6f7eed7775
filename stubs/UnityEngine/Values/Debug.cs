// Stand-in for UnityEngine.Debug (Unity engine): the log goes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>The game runs as a release build.</summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write(null, message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);

        private static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(level == null ? text : "[" + level + "] " + text);
        }
    }
}
