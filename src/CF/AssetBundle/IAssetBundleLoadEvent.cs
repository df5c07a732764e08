namespace CF.AssetBundle
{
    /// <summary>
    /// Receives the events of one bundle load (AssetBundleLoaderManager). Every call hands over the
    /// loader, whose AssetBundle is set once the load succeeded.
    /// </summary>
    public interface IAssetBundleLoadEvent
    {
        /// <summary>
        /// The download has started.
        /// </summary>
        void OnStart(AssetBundleLoader assetBundleLoader);

        /// <summary>
        /// The download was stopped before it ended (the loader was removed from the cache).
        /// </summary>
        void OnStop(AssetBundleLoader assetBundleLoader);

        /// <summary>
        /// Once a frame while downloading.
        /// </summary>
        /// <param name="currentProgress">進捗率 0.0~1.0</param>
        /// <param name="deltaProgress">前回からの進捗</param>
        /// <param name="time">開始からの経過時間(秒)</param>
        void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time);

        /// <summary>
        /// The bundle is loaded; a bundle already in the cache answers this at once.
        /// </summary>
        void OnSuccess(AssetBundleLoader assetBundleLoader);

        /// <summary>
        /// The download failed or did not hold a bundle; AssetBundle stays null.
        /// </summary>
        void OnFailure(AssetBundleLoader assetBundleLoader, string error);
    }
}
