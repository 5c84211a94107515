// Stand-in for the Unity engine: Time, the clock the player loop advances.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        // Kept in double so that waits of whole frames end on the frame they should.
        internal static double scaledNow, unscaledNow;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)scaledNow;
        public static float unscaledTime => (float)unscaledNow;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledNow += dt;
            deltaTime = dt * scale;
            scaledNow += (double)dt * scale;
        }

        // Whether the clock has reached a moment, allowing for rounding.
        internal static bool Reached(double now, double moment) => now >= moment - 1e-6;

        internal static void ResetClock()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            scaledNow = unscaledNow = 0.0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
