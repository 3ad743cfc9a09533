// Stand-in for Unity's Time: a simulated clock that the host steps (Engine.Step).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        static float frameDeltaTime;
        internal static bool inFixedStep;

        /// <summary>Inside FixedUpdate (and WaitForFixedUpdate) it is the fixed step, as in Unity.</summary>
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : frameDeltaTime; private set => frameDeltaTime = value; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
            // realtimeSinceStartup only grows by the seconds the host steps, unlike Unity, where
            // it follows the real clock whatever timeScale or frame stepping does.
            realtimeSinceStartup += seconds;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
