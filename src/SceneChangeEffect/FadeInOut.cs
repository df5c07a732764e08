using System.Collections;
using CF.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    /// <summary>
    /// Scene change that fades the full-screen Image on this object to opaque, lets the scene load
    /// behind it, then fades it out. With save set, the save data is written before the old scene
    /// unloads.
    /// </summary>
    public class FadeInOut : MonoBehaviour, ISceneLoadEvent
    {
        private const float FadeTime = 0.3f;

        public bool save = true;

        public IEnumerator FadeOut(bool immediate)
        {
            yield return Fade(immediate ? 1f : 0f, 1f);
        }

        public void OnUnload()
        {
            if (save && SaveData.Instance != null)
            {
                SaveData.Instance.SaveAllData();
            }
        }

        public IEnumerator FadeIn()
        {
            yield return Fade(1f, 0f);
        }

        /// <summary>
        /// Unscaled time, so a paused game (timeScale 0) still changes scene.
        /// </summary>
        private IEnumerator Fade(float from, float to)
        {
            var image = GetComponent<Image>();
            for (float time = 0f; time < FadeTime && from != to; time += Time.unscaledDeltaTime)
            {
                image.ChangeAlpha(Mathf.Lerp(from, to, time / FadeTime));
                yield return null;
            }
            image.ChangeAlpha(to);
        }
    }
}
