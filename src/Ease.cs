using UnityEngine;

/// <summary>
/// Easing between two values: rate 0 gives start, 1 gives end (rates outside 0..1 are clamped).
/// </summary>
public static class Ease
{
    public static float Linear(float start, float end, float rate)
    {
        return start + (end - start) * Mathf.Clamp01(rate);
    }

    public static float OutQuad(float start, float end, float rate)
    {
        // Rate 0.5 gives 1 − 0.25 = 0.75 of the way.
        float t = 1f - Mathf.Clamp01(rate);
        return start + (end - start) * (1f - t * t);
    }

    public static Vector3 OutQuart(Vector3 start, Vector3 end, float rate)
    {
        float t = 1f - Mathf.Clamp01(rate);
        return start + (end - start) * (1f - t * t * t * t);
    }

    public static float InOutCubic(float start, float end, float rate)
    {
        float t = Mathf.Clamp01(rate);
        float u = 2f - 2f * t;
        // Both halves give 0.5 at rate 0.5 (4 × 0.125 and 1 − 1/2), so the curve has no jump.
        return start + (end - start) * (t < 0.5f ? 4f * t * t * t : 1f - u * u * u / 2f);
    }

    public static float InOutQuart(float start, float end, float rate)
    {
        float t = Mathf.Clamp01(rate);
        float u = 2f - 2f * t;
        return start + (end - start) * (t < 0.5f ? 8f * t * t * t * t : 1f - u * u * u * u / 2f);
    }

    /// <summary>
    /// Overshoots the end a little before settling on it.
    /// </summary>
    public static float OutBack(float start, float end, float rate)
    {
        // Rate 0 still gives start (1 − 2.70158 + 1.70158 = 0). In between, the value passes end
        // before settling.
        const float c1 = 1.70158f;
        const float c3 = c1 + 1f;
        float t = Mathf.Clamp01(rate) - 1f;
        return start + (end - start) * (1f + c3 * t * t * t + c1 * t * t);
    }
}
