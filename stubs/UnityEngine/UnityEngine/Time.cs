// Stand-in for UnityEngine.Time, driven by EngineLoop.Frame (simulated time, so runs are repeatable).
namespace UnityEngine
{
    public static class Time
    {
        static float s_LevelLoadTime;

        public static float time { get; private set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// This is simulated time, equal to unscaledTime. In Unity it is wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() => s_LevelLoadTime = time;

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
