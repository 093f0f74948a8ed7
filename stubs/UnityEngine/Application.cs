// Stand-in for Unity's UnityEngine.Application, Screen and NetworkReachability (headless, for this game's scripts).
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static string dataPath;

        // The host and the tests point this at their folder; by default a folder beside the program.
        public static string persistentDataPath
        {
            get { return dataPath ?? (dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData")); }
            set { dataPath = value; }
        }

        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Set by Quit(); the host ends its loop when it sees it.
        public static bool QuitRequested { get; private set; }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Console.WriteLine("[Application] Quit");
        }

        // For EngineLoop.Reset (tests): forgets a quit request.
        internal static void ResetState()
        {
            QuitRequested = false;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }
}
