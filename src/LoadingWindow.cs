/*
 * Offers static calls that open the loading, error and return windows through the instance
 * registered in Start. Before any Start has run, those calls do nothing. ClickReturn fades to the
 * "AssetLoad" scene.
 */
using UnityEngine;

public class LoadingWindow : MonoBehaviour
{
    [SerializeField]
    private Window loadingWindow;
    [SerializeField]
    private Window errorWindow;
    [SerializeField]
    private Window returnWindow;

    /// <summary>
    /// Set by each Start, so the component that started most recently receives every static call.
    /// </summary>
    private static LoadingWindow instance = null;

    void Start()
    {
        instance = this;
    }

    public static void OpenLoad()
    {
        if (instance != null)
        {
            instance._OpenLoad();
        }
    }

    private void _OpenLoad()
    {
        loadingWindow.openFlag = true;
    }

    public static void CloseLoad()
    {
        if (instance != null)
        {
            instance._CloseLoad();
        }
    }

    private void _CloseLoad()
    {
        loadingWindow.openFlag = false;
    }

    public static void OpenError()
    {
        if (instance != null)
        {
            instance._OpenError();
        }
    }

    private void _OpenError()
    {
        errorWindow.openFlag = true;
    }

    public static void OpenReturn()
    {
        if (instance != null)
        {
            instance._OpenReturn();
        }
    }

    private void _OpenReturn()
    {
        returnWindow.openFlag = true;
    }

    public void ClickReturn()
    {
        SceneChange.FadeInOut("AssetLoad", true);
    }
}
