// Stand-in for Unity: Debug (one console line per message) and the legacy Input.mousePosition.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.Out.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Out.WriteLine("[Error] " + message);
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }
}
