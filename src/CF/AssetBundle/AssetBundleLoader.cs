using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CF.AssetBundle
{
    /// <summary>
    /// One bundle, downloaded (or read from the versioned disk cache) once and kept by
    /// AssetBundleLoaderManager under its url. Listeners that ask while it downloads hear of it when
    /// it ends.
    /// </summary>
    public class AssetBundleLoader
    {
        private readonly List<IAssetBundleLoadEvent> listeners = new List<IAssetBundleLoadEvent>();
        private MonoBehaviour runner;
        private Coroutine coroutine;

        internal AssetBundleLoader(string url, int version)
        {
            this.Url = url;
            this.Version = version;
        }

        /// <summary>
        /// The loaded bundle; null until loaded and after a failure.
        /// </summary>
        public UnityEngine.AssetBundle AssetBundle { get; private set; }

        public string Url { get; private set; }

        internal int Version { get; private set; }

        internal bool IsLoading { get; private set; }

        internal void AddListener(IAssetBundleLoadEvent listener)
        {
            if (listener != null && !listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        internal void Start()
        {
            runner = AssetBundleLoaderManager.Host;
            IsLoading = true;
            coroutine = runner.StartCoroutine(Load());
        }

        /// <summary>
        /// Stops a download under way (its listeners hear OnStop), or frees the loaded bundle; assets
        /// already taken from it stay.
        /// </summary>
        internal void Unload()
        {
            if (IsLoading)
            {
                IsLoading = false;
                if (runner != null && coroutine != null)
                {
                    runner.StopCoroutine(coroutine);
                }
                coroutine = null;
                foreach (var listener in TakeListeners())
                {
                    listener.OnStop(this);
                }
            }
            else if (AssetBundle != null)
            {
                AssetBundle.Unload(false);
                AssetBundle = null;
            }
        }

        private IEnumerator Load()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.OnStart(this);
            }

            float progress = 0f;
            float time = 0f;
            using (var www = WWW.LoadFromCacheOrDownload(Url, Version))
            {
                // A download takes at least one frame, as it does on the device.
                do
                {
                    yield return null;
                    time += Time.unscaledDeltaTime;
                    float delta = www.progress - progress;
                    progress = www.progress;
                    foreach (var listener in listeners.ToArray())
                    {
                        listener.OnLoading(this, progress, delta, time);
                    }
                }
                while (!www.isDone);

                IsLoading = false;
                coroutine = null;
                string error = www.error;
                if (string.IsNullOrEmpty(error) && www.assetBundle == null)
                {
                    error = "The data at " + Url + " is not an asset bundle.";
                }

                if (string.IsNullOrEmpty(error))
                {
                    AssetBundle = www.assetBundle;
                    foreach (var listener in TakeListeners())
                    {
                        listener.OnSuccess(this);
                    }
                }
                else
                {
                    // A failed loader leaves the cache, so the next request downloads again.
                    AssetBundleLoaderManager.Forget(this);
                    foreach (var listener in TakeListeners())
                    {
                        listener.OnFailure(this, error);
                    }
                }
            }
        }

        private IAssetBundleLoadEvent[] TakeListeners()
        {
            var result = listeners.ToArray();
            listeners.Clear();
            return result;
        }
    }
}
