namespace CF.AssetBundle
{
    /// <summary>
    /// One named asset of a loaded bundle, handed to IAssetBundleManagerEvent.OnLoadAsset.
    /// </summary>
    public class AssetLoader
    {
        private readonly UnityEngine.AssetBundle assetBundle;
        private readonly string name;

        internal AssetLoader(UnityEngine.AssetBundle assetBundle, string name)
        {
            this.assetBundle = assetBundle;
            this.name = name;
        }

        /// <summary>
        /// The asset as a T; null when the bundle has no such asset or it is not a T.
        /// </summary>
        public T LoadAsset<T>() where T : UnityEngine.Object
        {
            if (assetBundle == null)
            {
                return null;
            }
            return assetBundle.LoadAsset(name, typeof(T)) as T;
        }
    }
}
