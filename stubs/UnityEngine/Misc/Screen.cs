// Stands in for UnityEngine.Screen (and SleepTimeout): a portrait phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>Host settings: the screen size in pixels.</summary>
        public static int Width = 720;
        public static int Height = 1280;

        public static int width => Width;
        public static int height => Height;

        /// <summary>SleepTimeout.NeverSleep, SleepTimeout.SystemSetting or seconds.</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
