using UnityEngine;

// NOTE - Expected to only be attached directly to the top effect non-filter layers that can bear sprites. I.e., can only be attached to components of the specific layers, not their child objects.
public abstract class LayerEffectLayer_Base : LayerEffectSortable
{
    /// <summary>
    /// Blend mode, tint and opacity describe how this layer is composited.
    /// </summary>
    public LayerEffectBlendMode blendMode;
    public Color tintColor = Color.white;
    [Range(0f, 1f)]
    public float opacity = 1;
}
