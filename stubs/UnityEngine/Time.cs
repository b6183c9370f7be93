// Stand-in for the Unity engine: Time (advanced by Runner.Tick).
namespace UnityEngine
{
    /// <summary>Frame time. time/deltaTime are scaled by timeScale; the unscaled ones are not.</summary>
    public static class Time
    {
        private static double timeAcc;
        private static double unscaledAcc;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledAcc += dt;
            unscaledTime = (float)unscaledAcc;
            // Unlike Unity, deltaTime here is not capped by a maximum delta, so a large dt goes
            // straight into time.
            deltaTime = dt * timeScale;
            timeAcc += deltaTime;
            time = (float)timeAcc;
        }

        internal static void ResetClock()
        {
            time = 0f;
            timeAcc = 0;
            unscaledAcc = 0;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
