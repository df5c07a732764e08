// Stands in for UnityEngine.SystemInfo: what the device says about itself.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "Headless player";
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }
}
