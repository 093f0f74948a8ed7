// Stand-in for Unity's UnityEngine.Application, Screen, RuntimePlatform and NetworkReachability (headless, for this game's scripts).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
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
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Pages the game asked to open, in order (nothing is opened headless).
        public static readonly List<string> OpenedURLs = new List<string>();

        // Set by Quit(); the host ends its loop when it sees it.
        public static bool QuitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Console.WriteLine("[Application] Quit");
        }

        // For EngineLoop.Reset (tests): forgets a quit request and opened pages.
        internal static void ResetState()
        {
            QuitRequested = false;
            OpenedURLs.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }
}
