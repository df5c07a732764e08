namespace CF.AssetBundle
{
    /// <summary>
    /// One bundle to load: its url, its version (a new version downloads again instead of using
    /// the cache), the names of the assets wanted from it and who hears of the load.
    /// </summary>
    public class AssetBundleLoadParameter
    {
        public AssetBundleLoadParameter(string url, int version)
            : this(null, url, version, new string[0])
        {
        }

        public AssetBundleLoadParameter(string url, int version, string[] names)
            : this(null, url, version, names)
        {
        }

        public AssetBundleLoadParameter(IAssetBundleLoadEvent listener, string url, int version, string[] names)
        {
            this.Listener = listener;
            this.Url = url;
            this.Version = version;
            this.Names = names ?? new string[0];
        }

        /// <summary>
        /// Told of the load by AssetBundleLoaderManager; null when an AssetBundleManager runs it.
        /// </summary>
        internal IAssetBundleLoadEvent Listener { get; private set; }

        public string Url { get; private set; }

        public int Version { get; private set; }

        /// <summary>
        /// Assets of the bundle that AssetBundleManager.Start(true) hands to OnLoadAsset; empty
        /// means every asset of the bundle.
        /// </summary>
        internal string[] Names { get; private set; }
    }
}
