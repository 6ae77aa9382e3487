// Stand-in for the Unity engine's API (UnityEngine.Time): the clock of the host's frame loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // This stub's deltaTime is dt times timeScale with no upper limit, while Unity caps it
            // at Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
