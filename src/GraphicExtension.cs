using UnityEngine.UI;

/// <summary>
/// Changes only the alpha of a UI graphic's color (Image, Text).
/// </summary>
public static class GraphicExtension
{
    public static void ChangeAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
