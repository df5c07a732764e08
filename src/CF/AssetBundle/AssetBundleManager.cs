using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CF.AssetBundle
{
    /// <summary>
    /// Loads a list of bundles one after another through AssetBundleLoaderManager and reports the
    /// run's progress, each bundle's result and the end of the run to one listener.
    /// </summary>
    public class AssetBundleManager
    {
        private readonly IAssetBundleManagerEvent listener;
        private readonly AssetBundleLoadParameter[] parameters;
        private bool isRunning;
        private Coroutine coroutine;

        public AssetBundleManager(IAssetBundleManagerEvent listener, params AssetBundleLoadParameter[] parameters)
        {
            this.listener = listener;
            this.parameters = parameters ?? new AssetBundleLoadParameter[0];
        }

        /// <summary>
        /// Number of bundles in a run.
        /// </summary>
        public int CountMax
        {
            get { return parameters.Length; }
        }

        /// <summary>
        /// Starts a run. With loadAsset every asset named in a parameter (every asset of the bundle
        /// when it names none) goes to OnLoadAsset once its bundle is loaded. A failed bundle ends
        /// the run (OnLoadFailure, then OnComplete); Start runs it again, and the bundles loaded
        /// before answer from the cache at once. A call while a run is going on is ignored.
        /// </summary>
        public void Start(bool loadAsset)
        {
            if (isRunning)
            {
                return;
            }
            isRunning = true;
            coroutine = AssetBundleLoaderManager.Host.StartCoroutine(Run(loadAsset));
        }

        /// <summary>
        /// Stops a run: no further bundle is asked for and the listener hears no more of it. Start
        /// runs it again.
        /// </summary>
        public void Stop()
        {
            AssetBundleLoaderManager.Host.StopCoroutine(coroutine);
            isRunning = false;
        }

        private IEnumerator Run(bool loadAsset)
        {
            var loaderList = new List<AssetBundleLoader>();
            int success = 0;
            int failure = 0;
            int all = parameters.Length;
            float time = 0f;

            for (int i = 0; i < all; i++)
            {
                var result = new Result();
                AssetBundleLoaderManager.Load(result, parameters[i].Url, parameters[i].Version);
                while (!result.IsDone)
                {
                    yield return null;
                    time += Time.unscaledDeltaTime;
                    listener.OnLoadProgress(success, failure, i, all, (i + result.Progress) / all, time);
                }

                if (result.Error != null)
                {
                    failure++;
                    listener.OnLoadFailure(result.Loader, success, failure, i + 1, all, (float)(i + 1) / all, time);
                    isRunning = false;
                    listener.OnComplete(loaderList, success, failure, i + 1, all, (float)(i + 1) / all, time);
                    yield break;
                }

                success++;
                loaderList.Add(result.Loader);
                listener.OnLoadSuccess(result.Loader, success, failure, i + 1, all, (float)(i + 1) / all, time);

                if (loadAsset && result.Loader.AssetBundle != null)
                {
                    var names = parameters[i].Names.Length > 0 ? parameters[i].Names : result.Loader.AssetBundle.GetAllAssetNames();
                    for (int j = 0; j < names.Length; j++)
                    {
                        listener.OnLoadAsset(new AssetLoader(result.Loader.AssetBundle, names[j]));
                    }
                }
            }

            isRunning = false;
            listener.OnComplete(loaderList, success, failure, all, all, 1f, time);
        }

        /// <summary>
        /// Collects the outcome of one bundle's load.
        /// </summary>
        private class Result : IAssetBundleLoadEvent
        {
            public bool IsDone { get; private set; }
            public float Progress { get; private set; }
            public AssetBundleLoader Loader { get; private set; }
            public string Error { get; private set; }

            public void OnStart(AssetBundleLoader assetBundleLoader)
            {
                Loader = assetBundleLoader;
            }

            public void OnStop(AssetBundleLoader assetBundleLoader)
            {
                OnFailure(assetBundleLoader, "The load of " + assetBundleLoader.Url + " was stopped.");
            }

            public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
            {
                Progress = currentProgress;
            }

            public void OnSuccess(AssetBundleLoader assetBundleLoader)
            {
                Loader = assetBundleLoader;
                Progress = 1f;
                IsDone = true;
            }

            public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
            {
                Loader = assetBundleLoader;
                Error = error;
                IsDone = true;
            }
        }
    }
}
