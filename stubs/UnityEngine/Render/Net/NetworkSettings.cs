// Host-side setting of the network stand-in (not a Unity type): where WWW sends its requests.
namespace UnityEngine
{
    public static class NetworkSettings
    {
        /// <summary>Base URL such as "http://127.0.0.1:5123". When set, every request goes to this base,
        /// keeping the URL's path and query. When null, only loopback hosts are reached; other hosts fail.</summary>
        public static string LocalServer;
    }
}
