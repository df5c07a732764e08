using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Screen captures: the static helpers read the rendered screen into a texture (called after
/// WaitForEndOfFrame), and a subclass saves a capture as a PNG under the album folder, then runs
/// finishCaptureAction once the file is there.
/// </summary>
public class ScreenShotManager : MonoBehaviour
{
    /// <summary>
    /// Landscape captures keep this width:height ratio, a band across the middle of the screen.
    /// </summary>
    private const float LandscapeAspect = 16f / 9f;

    protected string fileName = string.Empty;
    protected string extension = ".png";
    protected Action finishCaptureAction;

    /// <summary>
    /// The album folder under the app's data folder.
    /// </summary>
    protected string AbsoluteFolderPath
    {
        get { return Path.Combine(Application.persistentDataPath, "ScreenShot"); }
    }

    protected string AbsoluteFilePath
    {
        get { return Path.Combine(AbsoluteFolderPath, fileName); }
    }

    protected void CreateFolder()
    {
        if (!Directory.Exists(AbsoluteFolderPath))
        {
            Directory.CreateDirectory(AbsoluteFolderPath);
        }
    }

    /// <summary>
    /// Waits until the saved file exists, then runs finishCaptureAction once.
    /// </summary>
    protected IEnumerator CaptureWait()
    {
        while (!File.Exists(AbsoluteFilePath))
        {
            yield return null;
        }
        if (finishCaptureAction != null)
        {
            Action action = finishCaptureAction;
            finishCaptureAction = null;
            action();
        }
    }

    /// <summary>
    /// Reads the screen into a new texture, width by height pixels from the bottom left; 0 takes
    /// the whole screen's width or height.
    /// </summary>
    public static Texture2D Capture(int width, int height)
    {
        if (width <= 0)
        {
            width = Screen.width;
        }
        if (height <= 0)
        {
            height = Screen.height;
        }
        return Read(0, 0, width, height);
    }

    /// <summary>
    /// Reads a landscape band across the middle of the (portrait) screen, for sharing.
    /// </summary>
    public static Texture2D CaptureLandscape()
    {
        int width = Screen.width;
        int height = Mathf.Min(Screen.height, Mathf.RoundToInt(width / LandscapeAspect));
        return Read(0, (Screen.height - height) / 2, width, height);
    }

    private static Texture2D Read(int x, int y, int width, int height)
    {
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(x, y, width, height), 0, 0);
        tex.Apply();
        return tex;
    }
}
