using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A window that opens (its object switched on) and closes (switched off) with a short scale
/// animation. A window starts closed until something opens it; opening an open window or closing
/// a closed one does nothing.
/// </summary>
public class Window : MonoBehaviour
{
    public enum AnimType
    {
        /// <summary>
        /// At once, with no animation.
        /// </summary>
        None,
        /// <summary>
        /// Grows in from a little smaller, shrinks back out.
        /// </summary>
        Scale,
    }

    private const float AnimTime = 0.15f;
    private const float AnimMinScale = 0.8f;

    /// <summary>
    /// Fired when the window has finished opening.
    /// </summary>
    public UnityEvent openCompleteEvent = new UnityEvent();

    /// <summary>
    /// Fired when the window has finished closing.
    /// </summary>
    public UnityEvent closeCompleteEvent = new UnityEvent();

    /// <summary>
    /// Input blocker shown while the window animates (GameManager ignores Escape while it is on).
    /// </summary>
    public GameObject endMyFillter;

    private bool isOpen;
    private Vector3 defaultScale = Vector3.one;
    private Coroutine animating;

    /// <summary>
    /// True while the window is open or opening. Setting it opens or closes the window.
    /// </summary>
    public bool openFlag
    {
        get
        {
            return isOpen;
        }
        set
        {
            if (value)
            {
                Open();
            }
            else
            {
                Close();
            }
        }
    }

    private void Awake()
    {
        defaultScale = transform.localScale;
        SetFillter(false);
        if (!isOpen)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // Deactivation stops the animation, so nothing is left blocking.
        animating = null;
        SetFillter(false);
    }

    public void Open()
    {
        Open(AnimType.Scale);
    }

    public void Open(AnimType animType)
    {
        if (isOpen)
        {
            return;
        }
        isOpen = true;
        StopAnimation();
        gameObject.SetActive(true);

        if (animType == AnimType.None || !gameObject.activeInHierarchy)
        {
            transform.localScale = defaultScale;
            openCompleteEvent.Invoke();
            return;
        }
        animating = StartCoroutine(Animate(AnimMinScale, 1f, true));
    }

    public void Close()
    {
        Close(AnimType.Scale);
    }

    public void Close(AnimType animType)
    {
        if (!isOpen)
        {
            return;
        }
        isOpen = false;
        StopAnimation();

        if (animType == AnimType.None || !gameObject.activeInHierarchy)
        {
            transform.localScale = defaultScale;
            gameObject.SetActive(false);
            closeCompleteEvent.Invoke();
            return;
        }
        animating = StartCoroutine(Animate(1f, AnimMinScale, false));
    }

    /// <summary>
    /// Unscaled time, so windows still open and close while the game is paused (timeScale 0).
    /// </summary>
    private IEnumerator Animate(float fromScale, float toScale, bool open)
    {
        SetFillter(true);
        for (float time = 0f; time < AnimTime; time += Time.unscaledDeltaTime)
        {
            transform.localScale = defaultScale * Ease.OutQuad(fromScale, toScale, time / AnimTime);
            yield return null;
        }
        transform.localScale = defaultScale;
        animating = null;
        SetFillter(false);

        if (open)
        {
            openCompleteEvent.Invoke();
        }
        else
        {
            gameObject.SetActive(false);
            closeCompleteEvent.Invoke();
        }
    }

    private void StopAnimation()
    {
        if (animating != null)
        {
            StopCoroutine(animating);
            animating = null;
        }
        SetFillter(false);
    }

    private void SetFillter(bool active)
    {
        if (endMyFillter != null)
        {
            endMyFillter.SetActive(active);
        }
    }
}
