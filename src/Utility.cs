using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies one value to every element of an array; null elements are skipped.
/// </summary>
public static class Utility
{
    public static void SetActive(GameObject[] gameObjects, bool active)
    {
        // A null array does nothing.
        if (gameObjects == null)
        {
            return;
        }
        for (int i = 0; i < gameObjects.Length; i++)
        {
            // Unity's != also counts destroyed objects as null, so they are skipped too.
            if (gameObjects[i] != null)
            {
                gameObjects[i].SetActive(active);
            }
        }
    }

    public static void SetText(Text[] texts, string text)
    {
        if (texts == null)
        {
            return;
        }
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i] != null)
            {
                texts[i].text = text;
            }
        }
    }

    public static void SetSprite(Image[] images, Sprite sprite)
    {
        if (images == null)
        {
            return;
        }
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i] != null)
            {
                images[i].sprite = sprite;
            }
        }
    }
}
