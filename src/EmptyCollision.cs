using System;
using UnityEngine;

/// <summary>
/// The room's floor collider behind the cats and furniture. TouchEventCamera sends it the touch
/// messages; two touch-downs within DoubleTouchTime make a double tap, reported with the touched
/// point in world space.
/// </summary>
public class EmptyCollision : MonoBehaviour
{
    /// <summary>
    /// Seconds allowed between the two taps, the same as for furniture.
    /// </summary>
    private const float DoubleTouchTime = 0.5f;

    /// <summary>
    /// Called with the world position of the second tap.
    /// </summary>
    public Action<Vector3> doubleTouchAction;

    [SerializeField]
    private Camera targetCamera;

    private bool touchFlag = false;
    private float noneTouchTime = 0f;

    private void Update()
    {
        if (!touchFlag)
        {
            return;
        }

        // The first tap is dropped once the double-tap window has passed.
        noneTouchTime += Time.deltaTime;
        if (noneTouchTime >= DoubleTouchTime)
        {
            touchFlag = false;
        }
    }

    private void TouchEventDown()
    {
        if (!touchFlag)
        {
            touchFlag = true;
            noneTouchTime = 0f;
            return;
        }

        touchFlag = false;
        if (doubleTouchAction == null)
        {
            return;
        }

        // The touch point is read like TouchEventCamera reads it: the first touch, else the mouse.
        Vector3 screenPos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        doubleTouchAction(targetCamera.ScreenToWorldPoint(screenPos));
    }
}
