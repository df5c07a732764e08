/*
 * Loads one asset bundle from cache or download through the static AssetBundleLoaderManager, with
 * this component as its IAssetBundleLoadEvent listener. Progress callbacks update on-screen
 * labels. On success, every Sprite in the bundle is cloned into the UI from a template image. Text
 * takes nullable values and changes only the labels it is given, so a callback can update some
 * labels and leave the rest.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CF.AssetBundle;

public class AssetBundleSample : MonoBehaviour, IAssetBundleLoadEvent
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
        // There is a single loader and no manager, so the counters reported below are fixed at one
        // item rather than counted.
        AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(
            this,
            "http://203.0.113.10/Test/Android/image1",
            1,
            _fileName);
    }

    public void OnStart(AssetBundleLoader assetBundleLoader)
    {
    }

    public void OnStop(AssetBundleLoader assetBundleLoader)
    {
    }

    /// <summary>
    /// Counts stay fixed at 0 success, 0 failure and 1 of 1 while only progress and time change.
    /// </summary>
    public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
    {
        Text(
            success: 0,
            failure: 0,
            current: 1,
            all: 1,
            progress: currentProgress,
            time: time);
    }

    public void OnSuccess(AssetBundleLoader assetBundleLoader)
    {
        // No time is passed, so the time label keeps the last value shown by OnLoading.
        Text(
            success: 1,
            failure: 0,
            current: 1,
            all: 1,
            progress: 1f);

        // All sprites in the bundle are loaded at once, and each one gets its own icon clone.
        Sprite[] spriteArray = assetBundleLoader.AssetBundle.LoadAllAssets<Sprite>();
        int count = spriteArray.Length;
        for (int i = 0; i < count; i++)
        {
            CreateIcon(spriteArray[i]);
        }
    }

    /// <summary>
    /// Nothing is shown on failure, so the labels keep their last progress values.
    /// </summary>
    public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
    {
    }

    /// <summary>
    /// A null argument means leave that label alone. For example, Text(progress: 0.5f) changes only
    /// the progress label to "Progress : 0.5".
    /// </summary>
    private void Text(int? success = null, int? failure = null, int? current = null, int? all = null, float? progress = null, float? time = null)
    {
        if (success != null)
        {
            _success.text = "Success : " + success;
        }

        if (failure != null)
        {
            _failure.text = "Failure : " + failure;
        }

        if (current != null)
        {
            _current.text = "Current : " + current;
        }

        if (all != null)
        {
            _all.text = "All : " + all;
        }

        if (progress != null)
        {
            _progress.text = "Progress : " + progress;
        }

        if (time != null)
        {
            _time.text = "Time : " + time;
        }
    }

    private void CreateIcon(Sprite sprite)
    {
        if (sprite == null)
        {
            return;
        }

        // The clone is placed under the template's parent and activated, even if the template is
        // inactive.
        var instantiate = Image.Instantiate(_icon);
        instantiate.transform.SetParent(_icon.transform.parent);
        instantiate.gameObject.SetActive(true);

        instantiate.sprite = sprite;
        instantiate.gameObject.name = sprite.name;
    }
}
