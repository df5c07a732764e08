using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace CF.Scene
{
    /// <summary>
    /// Changes scenes behind an effect (ISceneLoadEvent on a MonoBehaviour, created inactive): the
    /// effect object is switched on and kept across the load, covers the screen, the scene loads,
    /// the effect uncovers it and is destroyed. One change runs at a time; a change asked for while
    /// another runs is dropped with its effect.
    /// </summary>
    public static class SceneLoader
    {
        private static GameObject current;

        /// <summary>
        /// First load: the screen starts covered, so only the fade in plays.
        /// </summary>
        public static void FirstScene(int sceneBuildIndex, ISceneLoadEvent sceneLoadEvent)
        {
            Change(sceneLoadEvent, true, () => SceneManager.LoadScene(sceneBuildIndex), null);
        }

        public static void FirstScene(string sceneName, ISceneLoadEvent sceneLoadEvent)
        {
            Change(sceneLoadEvent, true, () => SceneManager.LoadScene(sceneName), null);
        }

        /// <summary>
        /// Fade out, load, fade in.
        /// </summary>
        public static void ChangeScene(int sceneBuildIndex, ISceneLoadEvent sceneLoadEvent)
        {
            Change(sceneLoadEvent, false, () => SceneManager.LoadScene(sceneBuildIndex), null);
        }

        public static void ChangeScene(string sceneName, ISceneLoadEvent sceneLoadEvent)
        {
            Change(sceneLoadEvent, false, () => SceneManager.LoadScene(sceneName), null);
        }

        /// <summary>
        /// As ChangeScene, waiting on an asynchronous load.
        /// </summary>
        public static void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent sceneLoadEvent)
        {
            Change(sceneLoadEvent, false, null, () => SceneManager.LoadSceneAsync(sceneBuildIndex));
        }

        public static void ChangeSceneAsync(string sceneName, ISceneLoadEvent sceneLoadEvent)
        {
            Change(sceneLoadEvent, false, null, () => SceneManager.LoadSceneAsync(sceneName));
        }

        private static void Change(ISceneLoadEvent sceneLoadEvent, bool first, Action load, Func<AsyncOperation> loadAsync)
        {
            var effect = (MonoBehaviour)sceneLoadEvent;
            if (current != null)
            {
                Object.Destroy(effect.gameObject);
                return;
            }

            current = effect.gameObject;
            current.SetActive(true);
            Object.DontDestroyOnLoad(current);
            effect.StartCoroutine(Run(sceneLoadEvent, first, load, loadAsync));
        }

        private static IEnumerator Run(ISceneLoadEvent sceneLoadEvent, bool first, Action load, Func<AsyncOperation> loadAsync)
        {
            yield return sceneLoadEvent.FadeOut(first);
            sceneLoadEvent.OnUnload();

            if (loadAsync != null)
            {
                yield return loadAsync();
            }
            else
            {
                load();
                // The engine carries the load out at the end of this frame.
                yield return null;
            }

            yield return sceneLoadEvent.FadeIn();

            Object.Destroy(current);
            current = null;
        }
    }
}
