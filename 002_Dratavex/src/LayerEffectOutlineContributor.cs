/*
 * Adds a layer's contribution to a shared outline mask and then passes the layer image through
 * unchanged. Its one filter pass first checks the mode. When the mode is Show or Hide, it blits
 * the incoming layer into LayerEffectRenderer.outlineMaskRtId with the outline material, and the
 * global LE_OutlineMaskMode tells the shader whether this layer adds (1) or removes (0). It then
 * clears the destination and copies the source into it with the blit material. Both materials are
 * created on first use from Resources assets and cached for later frames.
 */
using GalmeTor;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LayerEffectOutlineContributor : LayerEffectFilter_Base
{
    public enum OutlineContribution
    {
        None, Show, Hide
    }

    public OutlineContribution mode;

    Material _outlineMaterial;
    Material _blitMaterial;

    public override bool VisibleThisFrame()
    {
        return mode != OutlineContribution.None;
    }

    private Material getOutlineMaterial()
    {
        if (!_outlineMaterial)
        {
            // Wrapping the loaded asset in new Material gives this component its own copy rather
            // than editing the shared resource asset.
            _outlineMaterial = new Material(Resources.Load<Material>("LayerEffectOutlineContributorMaterial"));
        }
        return _outlineMaterial;
    }

    private Material getBlitMaterial()
    {
        if (!_blitMaterial)
        {
            _blitMaterial = new Material(Resources.Load<Material>("LayerEffectFlipSafeBlitMaterial"));
        }
        return _blitMaterial;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses()
    {
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[]
        {
            new Action<CommandBuffer, RenderTextureDescriptor, int, int>((drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) =>
            {
                // Mode is read when the pass runs, not when it is built, so a mode change between
                // frames affects passes already handed out.
                if (mode != OutlineContribution.None)
                {
                    drawLayersBuffer.SetRenderTarget(LayerEffectRenderer.outlineMaskRtId);
                    drawLayersBuffer.SetGlobalInt("LE_OutlineMaskMode", mode == OutlineContribution.Show ? 1 : 0);
                    drawLayersBuffer.Blit(fromRtId, LayerEffectRenderer.outlineMaskRtId, getOutlineMaterial());
                }

                drawLayersBuffer.SetRenderTarget(toRtId);
                // The target is cleared first so it ends up holding only this layer's image, with
                // nothing left from what it held before.
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, getBlitMaterial());
            }),
        };
    }
}
