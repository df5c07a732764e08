using UnityEngine;

namespace CF.AssetBundle
{
    /// <summary>
    /// Hidden object that runs the download coroutines of AssetBundleLoaderManager and
    /// AssetBundleManager; it lives across scene loads.
    /// </summary>
    internal class AssetBundleLoaderHost : MonoBehaviour
    {
    }
}
