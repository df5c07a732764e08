/*
 * Shows a combo badge. TweenEffect picks a sprite from effectLevel by the combo count and scales
 * the object up from almost nothing with iTween. When scaling ends, FinishScale starts a coroutine
 * that waits COLORTIME and then fades alpha to zero over TIME. Combos below the first threshold
 * show nothing, and a new call stops a running fade and restores full opacity first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Effect : MonoBehaviour
{

    public const float TIME = 0.3f;
    public const float COLORTIME = 0.2f;

    public const float DELAY = 0.3f;

    /// <summary>
    /// Thresholds are read in ascending combo order, and the loop needs at least two entries to
    /// pick anything.
    /// </summary>
    public List<EffectLevel> effectLevel;

    [System.Serializable]
    public class EffectLevel
    {
        public int combo;
        public string spriteName;
    }

    public SpriteRenderer sprite;
    private Coroutine coroutine;

    public void TweenEffect(int combo)
    {
        if (effectLevel == null)
        {
            return;
        }

        if (effectLevel[0].combo > combo)
        {
            return;
        }

        if (sprite == null)
        {
            return;
        }

        for (int i = 0; i < effectLevel.Count - 1; i++)
        {
            if (effectLevel[i] != null && effectLevel[i + 1] != null)
            {
                // Picks level i where combo is in [combo_i, combo_i+1). At or above the last
                // threshold, the last entry's sprite is used.
                if ((effectLevel[i].combo <= combo && combo < effectLevel[i + 1].combo) ||
                    (i == effectLevel.Count - 2 && effectLevel[i + 1].combo <= combo))
                {
                    if (sprite != null)
                    {
                        // Inside a range the next threshold is above combo, so entry i is used;
                        // only the last-threshold case takes i+1. With thresholds 3, 5 and 10,
                        // combo 7 uses the sprite for 5 and combo 12 the sprite for 10.
                        sprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite((effectLevel[i + 1].combo <= combo ? effectLevel[i + 1] : effectLevel[i]).spriteName);
                        if (coroutine != null)
                        {
                            StopCoroutine(coroutine);
                            coroutine = null;
                        }

                        sprite.color = Color.white;

                        // Starts at a tiny non-zero scale, then iTween grows it to 1 in local
                        // space over TIME.
                        gameObject.transform.localScale = Vector3.one * 0.0001f;
                        Hashtable param = new Hashtable();
                        param.Add("x", 1);
                        param.Add("y", 1);
                        param.Add("z", 1);
                        param.Add("time", TIME);
                        param.Add("islocal", true);
                        // iTween calls FinishScale on this object by name when scaling ends, which
                        // starts the fade.
                        param.Add("oncomplete", "FinishScale");

                        iTween.ScaleTo(gameObject, param);
                    }

                    return;
                }
            }
        }
    }

    private void FinishScale()
    {
        coroutine = StartCoroutine(UpdateAlpha());
    }

    private IEnumerator UpdateAlpha()
    {
        yield return new WaitForSeconds(COLORTIME);

        float count = 0.0f;

        while (count < TIME)
        {
            // Unscaled time keeps the fade running even when Time.timeScale is changed.
            count += Time.unscaledDeltaTime;
            sprite.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, count / TIME));
            yield return null;
        }

        sprite.color = new Color(1f, 1f, 1f, 0f);
    }
}
