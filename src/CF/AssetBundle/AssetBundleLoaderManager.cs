using System.Collections.Generic;
using UnityEngine;

namespace CF.AssetBundle
{
    /// <summary>
    /// Loads bundles by url and keeps them in a memory cache: a url already loaded with the same
    /// version answers OnSuccess at once, a url still downloading adds the listener to that
    /// download, and a new version replaces the cached bundle.
    /// </summary>
    public static class AssetBundleLoaderManager
    {
        private static readonly Dictionary<string, AssetBundleLoader> cache = new Dictionary<string, AssetBundleLoader>();
        private static AssetBundleLoaderHost host;

        /// <summary>
        /// Runs the download coroutines; made on first use and kept across scene loads.
        /// </summary>
        internal static MonoBehaviour Host
        {
            get
            {
                if (host == null)
                {
                    // Downloads that ran on a host destroyed since then will never end.
                    foreach (var loader in new List<AssetBundleLoader>(cache.Values))
                    {
                        if (loader.IsLoading)
                        {
                            cache.Remove(loader.Url);
                        }
                    }
                    var hostObject = new GameObject("AssetBundleLoaderManager");
                    Object.DontDestroyOnLoad(hostObject);
                    host = hostObject.AddComponent<AssetBundleLoaderHost>();
                }
                return host;
            }
        }

        public static void LoadAssetBundleFromCacheOrDownload(AssetBundleLoadParameter[] parameters)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                Load(parameters[i].Listener, parameters[i].Url, parameters[i].Version);
            }
        }

        public static void LoadAssetBundleFromCacheOrDownload(IAssetBundleLoadEvent listener, string url, int version)
        {
            Load(listener, url, version);
        }

        public static void LoadAssetBundleFromCacheOrDownload(IAssetBundleLoadEvent listener, string url, int version, string[] names)
        {
            LoadAssetBundleFromCacheOrDownload(new AssetBundleLoadParameter[] { new AssetBundleLoadParameter(listener, url, version, names) });
        }

        /// <summary>
        /// Stops every download and frees every cached bundle.
        /// </summary>
        public static void RemoveAllAssetBundleLoaderFromCache()
        {
            var loaders = new List<AssetBundleLoader>(cache.Values);
            cache.Clear();
            foreach (var loader in loaders)
            {
                loader.Unload();
            }
        }

        public static void RemoveAssetBundleLoaderFromCache(string url)
        {
            AssetBundleLoader loader;
            if (url != null && cache.TryGetValue(url, out loader))
            {
                cache.Remove(url);
                loader.Unload();
            }
        }

        internal static void Load(IAssetBundleLoadEvent listener, string url, int version)
        {
            AssetBundleLoader loader;
            if (cache.TryGetValue(url, out loader) && loader.Version != version)
            {
                RemoveAssetBundleLoaderFromCache(url);
                loader = null;
            }

            if (loader == null)
            {
                loader = new AssetBundleLoader(url, version);
                cache[url] = loader;
                loader.AddListener(listener);
                loader.Start();
            }
            else if (loader.IsLoading)
            {
                loader.AddListener(listener);
            }
            else if (listener != null)
            {
                listener.OnSuccess(loader);
            }
        }

        /// <summary>
        /// Drops a loader whose download failed.
        /// </summary>
        internal static void Forget(AssetBundleLoader loader)
        {
            AssetBundleLoader cached;
            if (cache.TryGetValue(loader.Url, out cached) && cached == loader)
            {
                cache.Remove(loader.Url);
            }
        }
    }
}
