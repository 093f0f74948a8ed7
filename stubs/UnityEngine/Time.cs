// Stand-in for Unity's UnityEngine.Time: simulated clock advanced by EngineLoop.Frame; nothing sleeps (headless, for this game's scripts).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        private static float scale = 1f;

        public static float time { get { return (float)timeD; } }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        /// <summary>
        /// This follows the simulated unscaled clock, so it only moves as frames advance, whereas
        /// Unity's counts real elapsed seconds.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTimeD; } }

        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0f) Debug.LogError("Time.timeScale can't be negative"); else scale = value; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeD = unscaledTimeD = fixedTimeD = 0;
            deltaTime = unscaledDeltaTime = 0f;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
