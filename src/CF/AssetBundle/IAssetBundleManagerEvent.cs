using System.Collections.Generic;

namespace CF.AssetBundle
{
    /// <summary>
    /// Receives the events of an AssetBundleManager run. The counts are: bundles loaded, bundles
    /// failed, bundles finished so far, bundles in the run, overall progress 0.0~1.0 and seconds
    /// since the run started.
    /// </summary>
    public interface IAssetBundleManagerEvent
    {
        /// <summary>
        /// Once a frame while a bundle downloads.
        /// </summary>
        void OnLoadProgress(int success, int failure, int current, int all, float progress, float time);

        /// <summary>
        /// One bundle is loaded.
        /// </summary>
        void OnLoadSuccess(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time);

        /// <summary>
        /// One bundle failed; the run ends with OnComplete right after.
        /// </summary>
        void OnLoadFailure(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time);

        /// <summary>
        /// The run has ended; the list holds the loaders of the bundles loaded.
        /// </summary>
        void OnComplete(List<AssetBundleLoader> assetBundleLoaderList, int success, int failure, int current, int all, float progress, float time);

        /// <summary>
        /// One asset of a loaded bundle, when the run was started with loadAsset.
        /// </summary>
        void OnLoadAsset(AssetLoader assetLoader);
    }
}
