// Stands in for UnityEngine.Time: game time advanced by Engine.FrameTime each frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const double Epsilon = 1e-5;
        internal static double timeValue;
        internal static double unscaledTimeValue;
        internal static double fixedTimeValue;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)timeValue; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTimeValue; }
        }

        /// <summary>Frames are evenly spaced here, so the smoothed step is the step.</summary>
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        internal static void Reset()
        {
            timeValue = 0;
            unscaledTimeValue = 0;
            fixedTimeValue = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
