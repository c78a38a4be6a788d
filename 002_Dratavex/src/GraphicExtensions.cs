using UnityEngine;
using UnityEngine.UI;

public static class GraphicExtensions
{
    /// <summary>
    /// Tints the graphic to a grey of that intensity (0 black, 1 white), keeping its alpha.
    /// </summary>
    public static void SetIntensity(this Graphic graphic, float intensity)
    {
        graphic.color = new Color(intensity, intensity, intensity, graphic.color.a);
    }
}
