/*
 * Single-pass filter that always runs and redraws the layer through a material loaded from
 * LayerEffectLumaToAlpha. The material is instantiated lazily, once per component, and reused on
 * later frames.
 */
using Dratavex;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LayerEffectFilterLumaToAlpha : LayerEffectFilter_Base
{
    private Material _material;

    public override bool VisibleThisFrame() {
        return true;
    }

    private Material getMaterial() {
        // Unity's overloaded bool check also treats a destroyed material as missing, so the
        // material is rebuilt in that case.
        if (!_material)
            _material = new Material(Resources.Load<Material>("LayerEffectLumaToAlpha"));
        return _material;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[] {
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // The target is cleared to transparent before the blit draws into it.
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, getMaterial());
            }
        };
    }
}
