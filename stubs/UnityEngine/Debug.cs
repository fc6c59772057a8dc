// Stand-in for UnityEngine.Debug: the log prints to the console; drawing and pausing do nothing here.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(null, message, null);

        public static void Log(object message, Object context) => Write(null, message, context);

        public static void LogWarning(object message) => Write("Warning: ", message, null);

        public static void LogWarning(object message, Object context) => Write("Warning: ", message, context);

        public static void LogError(object message) => Write("Error: ", message, null);

        public static void LogError(object message, Object context) => Write("Error: ", message, context);

        public static void LogException(Exception exception) => Write("Exception: ", exception, null);

        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception, context);

        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Error: ", "Assertion failed", null);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        public static void Break()
        {
        }

        /// <summary>
        /// Prints to standard output with a level prefix and the context's name, unlike Unity,
        /// which sends entries to its log with the context object attached.
        /// </summary>
        private static void Write(string prefix, object message, Object context)
        {
            string text = prefix + (message ?? "Null");
            Console.WriteLine(Object.IsAlive(context) ? $"{text} (context: {context.name})" : text);
        }
    }
}
