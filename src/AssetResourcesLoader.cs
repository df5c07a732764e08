/*
 * Loads one asset of type T by name and passes it to a callback, looking first in Resources and
 * otherwise in a versioned asset bundle. Load either answers at once from Resources or starts the
 * bundle load with this object as the event receiver. OnSuccess and OnFailure both run
 * CommonResult, which takes the named asset from the bundle and clears IsLoading.
 */
using CF.AssetBundle;
using System;
using UnityEngine;

public class AssetResourcesLoader<T> : IAssetBundleLoadEvent where T : UnityEngine.Object
{
    private Action<T> FinishAction;

    public AssetResourcesLoader(string url, string resourcesPath = "")
    {
        this.Url = url;
        this.ResourcesPath = resourcesPath;
    }

    /// <summary>
    /// Assetのアセットバンドルへの相対Uri
    /// </summary>
    public string Url { get; private set; }
    /// <summary>
    /// Assetの名前
    /// </summary>
    public string Name { get; private set; }

    public string ResourcesPath { get; private set; }

    public bool IsLoading { get; private set; }

    /// <summary>
    /// 取得したオブジェクトを渡すパターン.
    /// </summary>
    /// <param name="name">オブジェクトの名前.</param>
    /// <param name="finishAction">オブジェクト取得後に呼び出すデリゲート.</param>
    /// <param name="version">アセットバンドルのバージョン</param>
    public void Load(string name, Action<T> finishAction, int version = -1)
    {
        // A call made while a bundle load is pending is dropped, and its callback is never
        // invoked.
        if (IsLoading)
        {
            return;
        }

        this.Name = name;
        this.FinishAction = finishAction;

        // ResourcesDirectory内から探して、あればそれを返す.
        T asset = null;
        if (!string.IsNullOrEmpty(ResourcesPath))
        {
            asset = Resources.Load<T>(ResourcesPath + Name);
        }
        if (asset != null)
        {
            FinishAction(asset);
            return;
        }

        // The bundle URL lowercases the name, so Url "cat/" and name "Tora" give "cat/tora", while
        // the asset inside the bundle is later looked up by the original Name.
        var url = Url + this.Name.ToLower();
        if (version <= 0)
        {
            // バージョン指定されてない場合は、最初に取得したバージョンを使用する.
            var list = AssetLoadManager.AssetBundleVersionList;
            // Takes the version of the first entry whose url matches exactly. With no match, or a
            // stored version of 0 or less, version 1 is used.
            for (int i = 0, iMax = list.Count; i < iMax; i++)
            {
                if (list[i].url == url)
                {
                    version = list[i].version;
                    break;
                }
            }
            if (version <= 0)
            {
                version = 1;
            }
        }

        this.IsLoading = true;
        AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(this, url, version);
    }



    public void OnStart(AssetBundleLoader assetBundleLoader)
    {
    }

    public void OnStop(AssetBundleLoader assetBundleLoader)
    {
    }

    public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
    {
    }

    public void OnSuccess(AssetBundleLoader assetBundleLoader)
    {
        CommonResult(assetBundleLoader);
    }

    public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
    {
        CommonResult(assetBundleLoader);
    }


    private void CommonResult(AssetBundleLoader assetBundleLoader)
    {
        if (assetBundleLoader != null && assetBundleLoader.AssetBundle != null)
        {
            // Runs only when a bundle is present, so a failed load clears IsLoading without
            // calling FinishAction.
            FinishAction(assetBundleLoader.AssetBundle.LoadAsset<T>(Name));
        }

        this.IsLoading = false;
    }
}
