// Stand-in for the Unity engine's Time (UnityEngine): stepped by the host, never read from the clock.
namespace UnityEngine
{
    public class Time
    {
        internal static double now, real;
        internal static int fixedSteps;
        internal static bool inFixed;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Unlike Unity, which reads the real clock, this only moves when the host sets real.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)real; } }
        internal static int frameCount;

        internal static void Reset()
        {
            now = real = 0;
            fixedSteps = frameCount = 0;
            inFixed = false;
            deltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
