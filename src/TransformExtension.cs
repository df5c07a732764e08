using UnityEngine;

/// <summary>
/// Sets or shifts single parts of a transform's local position, scale and rotation.
/// </summary>
public static class TransformExtension
{
    public static void SetLocalPosition(this Transform transform, Vector3 position)
    {
        transform.localPosition = position;
    }

    /// <summary>
    /// Keeps z.
    /// </summary>
    public static void SetLocalPosition(this Transform transform, float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    public static void SetLocalPosition(this Transform transform, float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        // localPosition returns a copy of a struct. The part is changed on the copy, which is then
        // assigned back, because assigning to `.x` directly does not compile.
        var position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        var position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    public static void AddLocalPositionX(this Transform transform, float x)
    {
        transform.SetLocalPositionX(transform.localPosition.x + x);
    }

    public static void AddLocalPositionY(this Transform transform, float y)
    {
        transform.SetLocalPositionY(transform.localPosition.y + y);
    }

    public static void SetLocalScale(this Transform transform, Vector3 scale)
    {
        transform.localScale = scale;
    }

    /// <summary>
    /// The same scale on every axis.
    /// </summary>
    public static void SetLocalScale(this Transform transform, float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public static void SetLocalScaleY(this Transform transform, float y)
    {
        var scale = transform.localScale;
        scale.y = y;
        transform.localScale = scale;
    }

    /// <summary>
    /// Adds the same amount on every axis.
    /// </summary>
    public static void AddLocalScale(this Transform transform, float scale)
    {
        // This adds rather than multiplies: (2, 2, 2) plus 0.5 gives (2.5, 2.5, 2.5).
        transform.localScale += new Vector3(scale, scale, scale);
    }

    public static void SetLocalEulerAnglesZ(this Transform transform, float z)
    {
        // Unity reads back x and y from the stored rotation, in 0..360, possibly as a different
        // but equal set of angles.
        var angles = transform.localEulerAngles;
        angles.z = z;
        transform.localEulerAngles = angles;
    }

    /// <summary>
    /// Keeps x.
    /// </summary>
    public static void SetAnchoredPositionY(this RectTransform transform, float y)
    {
        transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, y);
    }
}
