// Stand-in for UnityEngine.Debug (Unity 5 engine, absent here): prints to the console and tells Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static int errorCount;

        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
            Application.Logged((message ?? "Null").ToString(), LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + (message ?? "Null"));
            Application.Logged((message ?? "Null").ToString(), LogType.Warning);
        }

        public static void LogError(object message)
        {
            errorCount++;
            Console.WriteLine("Error: " + (message ?? "Null"));
            Application.Logged((message ?? "Null").ToString(), LogType.Error);
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
