/*
 * Starts one manager-driven download of a fixed set of named asset bundles and shows its progress.
 * The manager calls back through IAssetBundleManagerEvent, and every callback except OnLoadAsset
 * sends the same six counters to Text, which rewrites all six labels. OnLoadAsset turns each
 * delivered asset into a Sprite and adds it to the UI as a copy of the template icon.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using CF.AssetBundle;

public class AssetBundleManagerSample : MonoBehaviour, IAssetBundleManagerEvent
{
    [SerializeField]
    private Text _success = null;
    [SerializeField]
    private Text _failure = null;
    [SerializeField]
    private Text _current = null;
    [SerializeField]
    private Text _all = null;
    [SerializeField]
    private Text _progress = null;
    [SerializeField]
    private Text _time = null;
    [SerializeField]
    private Image _icon = null;

    /// <summary>
    /// Created in Start with this component as the event receiver, so callbacks can arrive only
    /// after Start has run.
    /// </summary>
    private AssetBundleManager _assetBundleManager = null;
    /// <summary>
    /// Asset names handed to the load parameter together with the base URL.
    /// </summary>
    private string[] _fileName = new string[]{
        "Wall",
        "hamster_3_16",
        "hamster_5_23",
        "hamster_1_7",
        "hamster_1_8",
        "Monster1",
        "Monster2",
        "Monster3",
    };

    private void Start()
    {
        _assetBundleManager = new AssetBundleManager(
            this,
            new AssetBundleLoadParameter(
                "http://203.0.113.10/Test/Android/image1",
                1,
                _fileName));

        // Loading begins only here; constructing the manager alone does not start it.
        _assetBundleManager.Start(true);
    }

    public void OnLoadProgress(int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }

    public void OnLoadSuccess(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }

    public void OnLoadFailure(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }

    public void OnComplete(List<AssetBundleLoader> assetBundleLoaderList, int success, int failure, int current, int all, float progress, float time)
    {
        Text(success, failure, current, all, progress, time);
    }

    public void OnLoadAsset(AssetLoader assetLoader)
    {
        // A null sprite is possible here, and CreateIcon ignores it, so no icon appears for that
        // asset.
        Sprite sprite = assetLoader.LoadAsset<Sprite>();

        CreateIcon(sprite);
    }

    private void Text(int success, int failure, int current, int all, float progress, float time)
    {
        // Every label is overwritten on each callback, so the display always matches the latest
        // counters the manager sent.
        _success.text = "Success : " + success;
        _failure.text = "Failure : " + failure;
        _current.text = "Current : " + current;
        _all.text = "All : " + all;
        _progress.text = "Progress : " + progress;
        _time.text = "Time : " + time;
    }

    private void CreateIcon(Sprite sprite)
    {
        if (sprite == null)
        {
            return;
        }

        // The clone is reparented under the template's parent so it sits beside the template. It
        // is then activated explicitly, which makes it visible even if the template is kept
        // inactive.
        var instantiate = Image.Instantiate(_icon);
        instantiate.transform.SetParent(_icon.transform.parent);
        instantiate.gameObject.SetActive(true);

        instantiate.sprite = sprite;
        // Naming the clone after the sprite makes each icon easy to find in the hierarchy.
        instantiate.gameObject.name = sprite.name;
    }
}
