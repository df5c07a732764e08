/*
 * Loads a set of asset bundles a few frames after the component starts, using the bundle list
 * stored by the static LoadScene call. LoadScene, or LoadSceneToTitle with no bundles, must run
 * before the load frame in Update, because Update reads the shared static _params there. Each
 * bundle gets one load parameter that points back at this component. The loader's success and
 * failure callbacks then count down the outstanding bundles. Complete runs when that count reaches
 * zero, or at once when the list is empty.
 */
using CF.AssetBundle;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleLoadManager : MonoBehaviour, IAssetBundleLoadEvent
{
    /// <summary>
    /// One bundle request: a name, which is appended to SaveData.AssetBundle to form the string
    /// given to the loader, and a version passed to the loader unchanged.
    /// </summary>
    public class Param
    {
        public string AssetBundleName { get; private set; }

        public int Version { get; private set; }

        public Param(string assetBundleName, int version)
        {
            this.AssetBundleName = assetBundleName;
            this.Version = version;
        }
    }

    /// <summary>
    /// Set by the static LoadScene and read by instances; the values stay until the next LoadScene
    /// call.
    /// </summary>
    private static string _nextScene = string.Empty;

    private static AssetBundleLoadManager.Param[] _params;

    /// <summary>
    /// Number of bundles still waiting for a success or failure callback.
    /// </summary>
    private int count;

    private int _framesBeforeLoad = 3;

    public static void LoadScene(string sceneName, params AssetBundleLoadManager.Param[] @params)
    {
        AssetBundleLoadManager._nextScene = sceneName;
        AssetBundleLoadManager._params = @params;
    }

    /// <summary>
    /// Passes an empty bundle list, so Update calls Complete directly instead of starting a load.
    /// </summary>
    public static void LoadSceneToTitle()
    {
        List<AssetBundleLoadManager.Param> list = new List<AssetBundleLoadManager.Param>();
        AssetBundleLoadManager.LoadScene("Title", list.ToArray());
    }

    /// <summary>
    /// Waits three frames after the component starts and then starts loading on the fourth.
    /// _framesBeforeLoad then goes negative and later frames return at once. LoadScene must have been
    /// called before that frame, or _params is null.
    /// </summary>
    private void Update()
    {
        if (this._framesBeforeLoad < 0)
        {
            return;
        }
        if (this._framesBeforeLoad == 0)
        {
            this.count = AssetBundleLoadManager._params.Length;
            if (this.count > 0)
            {
                AssetBundleLoadParameter[] parameters = new AssetBundleLoadParameter[AssetBundleLoadManager._params.Length];
                int i = 0;
                int paramCount = AssetBundleLoadManager._params.Length;
                while (i < paramCount)
                {
                    // Each parameter names this component as the receiver of the
                    // IAssetBundleLoadEvent callbacks and passes an empty string array.
                    parameters[i] = new AssetBundleLoadParameter(this, SaveData.AssetBundle + AssetBundleLoadManager._params[i].AssetBundleName, AssetBundleLoadManager._params[i].Version, new string[0]);
                    i++;
                }
                AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(parameters);
            }
            else
            {
                this.Complete();
            }
        }
        this._framesBeforeLoad--;
    }

    private void LateUpdate()
    {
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
        this.CommonResult();
    }

    public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
    {
        this.CommonResult();
    }

    /// <summary>
    /// Success and failure count the same, so one failed bundle does not block completion. With two
    /// bundles, Complete runs on the second callback of either kind. The &lt;= test also catches
    /// callbacks beyond the expected number.
    /// </summary>
    private void CommonResult()
    {
        this.count--;
        if (this.count <= 0)
        {
            this.Complete();
        }
    }

    private void Complete()
    {
    }
}
