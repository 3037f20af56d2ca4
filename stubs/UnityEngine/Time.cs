// Stand-in for the Unity engine (not Unity's code): frame time; one frame is 1/60 s.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        internal static double now;      // scaled seconds
        internal static double real;     // unscaled seconds
        internal static float delta = FrameSeconds;

        // Fixed at the start of each frame: 1/60 times timeScale.
        public static float deltaTime { get { return delta; } }

        public static float time { get { return (float)now; } }

        public static float realtimeSinceStartup { get { return (float)real; } }

        public static float timeScale { get; set; } = 1f;
    }
}
