using System.Collections;
using CF.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    /// <summary>
    /// Scene change that draws the full-screen Image on this object closed like a curtain (its fill
    /// amount 0 to 1), lets the scene load behind it, then draws it open. With save set, the save
    /// data is written before the old scene unloads.
    /// </summary>
    public class SceneChangeEffectCurtain : MonoBehaviour, ISceneLoadEvent
    {
        private const float CurtainTime = 0.4f;

        public bool save = true;

        public IEnumerator FadeOut(bool immediate)
        {
            yield return Draw(immediate ? 1f : 0f, 1f);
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
            yield return Draw(1f, 0f);
        }

        /// <summary>
        /// Unscaled time, so a paused game (timeScale 0) still changes scene.
        /// </summary>
        private IEnumerator Draw(float from, float to)
        {
            var image = GetComponent<Image>();
            for (float time = 0f; time < CurtainTime && from != to; time += Time.unscaledDeltaTime)
            {
                image.fillAmount = Ease.InOutCubic(from, to, time / CurtainTime);
                yield return null;
            }
            image.fillAmount = to;
        }
    }
}
