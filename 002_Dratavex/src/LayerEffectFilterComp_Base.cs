/*
 * Filters that decide how their final result is composited back, by default with normal blending.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public abstract class LayerEffectFilterComp_Base : LayerEffectFilter_Base
{
    /// <summary>
    /// Subclasses override this to change the blend mode or to add more composites.
    /// </summary>
    public virtual void CustomCompPass(CommandBuffer drawLayersBuffer, Action<int, GameObject, LayerEffectBlendMode?> compositeLayerOntoLayer, int fromRtId) {
        compositeLayerOntoLayer(fromRtId, gameObject, LayerEffectBlendMode.Normal);
    }
}
