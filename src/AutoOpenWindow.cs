/*
 * Base for windows that load their data first and then open themselves: AutoOpen starts a
 * coroutine that waits until the subclass sets isReady, then opens if isLoadSuccess is set or else
 * hands on to nextWindow.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 初期化処理してから自動でウィンドウを表示
/// </summary>
public abstract class AutoOpenWindow : MonoBehaviour
{
    protected bool isReady;
    protected bool isLoadSuccess;

    [System.NonSerialized]
    public AutoOpenWindow nextWindow;

    public abstract void Initialize();

    protected abstract void OpenWindow();

    public void AutoOpen()
    {
        StartCoroutine(UpdateAutoOpen());
    }

    IEnumerator UpdateAutoOpen()
    {
        yield return new WaitUntil(() => isReady);
        if (isLoadSuccess)
        {
            OpenWindow();
        }
        else
        {
            Next();
        }
    }

    protected void Next()
    {
        if (nextWindow != null)
        {
            nextWindow.AutoOpen();
        }
    }
}
