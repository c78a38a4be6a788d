/*
 * Shifts a layer by a 2D offset in a single pass. The offset is published as the global LE_Offset
 * vector, and the layer is then blitted through an offset material.
 */
using Dratavex;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LayerEffectFilterOffset : LayerEffectFilter_Base
{
    public Vector2 offset;

    private Material _material;

    public override bool VisibleThisFrame() {
        // Using sqrMagnitude avoids a square root. Any nonzero component, including a negative
        // one, enables the pass.
        return offset.sqrMagnitude > 0;
    }

    private Material getMaterial() {
        if (!_material)
            _material = new Material(Resources.Load<Material>("LayerEffectFilterOffsetMaterial"));
        return _material;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[] {
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // Perform the adjustment
                drawLayersBuffer.SetGlobalVector("LE_Offset", new Vector4(offset.x, offset.y, 0, 0));
                // LE_Offset is global command-buffer state, so it must be set before this blit. It
                // keeps this value for any later pass that does not set it again.
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, getMaterial());
            }
        };
    }
}
