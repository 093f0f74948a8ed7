// Stand-in for Unity's UnityEngine.Debug and GUI (headless, for this game's scripts): the log goes to stdout.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    // Immediate-mode GUI draws nothing headless, so no button is ever clicked.
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}
