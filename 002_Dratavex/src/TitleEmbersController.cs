/*
 * Holds the ember particle shader's high and low inner, outer and glow colors, which default to
 * white, plus the ember radius and glow extension.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TitleEmbersController : ShaderParticles {
    [ShaderProperty]
    public Color innerColHi = new Color(1,1,1);
    [ShaderProperty]
    public Color outerColHi = new Color(1,1,1);
    [ShaderProperty]
    public Color glowColHi = new Color(1,1,1);

    [ShaderProperty]
    public Color innerColLo = new Color(1,1,1);
    [ShaderProperty]
    public Color outerColLo = new Color(1,1,1);
    [ShaderProperty]
    public Color glowColLo = new Color(1, 1, 1);

    [ShaderProperty]
    public float emberRadius = 30;

    /// <summary>
    /// Range limits only the Inspector slider; code can still assign values outside 1 to 4.
    /// </summary>
    [ShaderPropertyAttribute,Range(1,4)]
    public float glowExtensionFrac = 1.25f;
}
