// Stand-in for UnityEngine.Time: the clock that EngineLoop moves by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        // Game time at the start of this frame, scaled by timeScale.
        public static float time { get; internal set; }

        // Unscaled seconds since start, moved by EngineLoop.FrameTime each frame (not the wall clock).
        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime
        {
            get { return EngineLoop.FrameTime * timeScale; }
        }

        internal static void Reset()
        {
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
