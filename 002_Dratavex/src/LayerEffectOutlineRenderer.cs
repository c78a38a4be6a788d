/*
 * Draws an outline from the shared mask that outline contributors write into. It hands back three
 * passes, run in order. The first blur pass reads the outline mask target instead of the incoming
 * layer, and the second blur pass carries on from that result. The last pass runs the outline
 * material over the blurred mask, with fadeMode switching the LE_OutlineRenderFade keyword and
 * intensity (0 to 1) setting LE_OutlineAmt. It reports itself visible on every frame.
 */
using GalmeTor;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LayerEffectOutlineRenderer : LayerEffectFilterCompGenerative_Base
{
    public bool fadeMode;

    [Range(0, 1)]
    public float intensity;

    Material _outlineRenderMaterial;

    public override bool VisibleThisFrame()
    {
        return true;
    }

    private Material getOutlineRenderMaterial()
    {
        if (!_outlineRenderMaterial)
        {
            _outlineRenderMaterial = new Material(Resources.Load<Material>("LayerEffectOutlineRendererMaterial"));
        }
        return _outlineRenderMaterial;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses()
    {
        Action<CommandBuffer, RenderTextureDescriptor, int, int> outlineShader = 
        new Action<CommandBuffer, RenderTextureDescriptor, int, int>((drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) =>
        {
            drawLayersBuffer.SetRenderTarget(toRtId);
            drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
            // The keyword and float are set on the command buffer just before the blit, so they
            // hold the field values at the time the pass runs.
            drawLayersBuffer.SetKeyword("LE_OutlineRenderFade", fadeMode);
            drawLayersBuffer.SetGlobalFloat("LE_OutlineAmt", intensity);
            drawLayersBuffer.Blit(fromRtId, toRtId, getOutlineRenderMaterial());
        });

        // The blur passes come from LayerEffectFilterBlur with fixed arguments, and only the first
        // two entries of the returned array are used here.
        Action<CommandBuffer, RenderTextureDescriptor, int, int>[] genericBlur =
            LayerEffectFilterBlur.GetBlurPasses(false, true, 10, 1, false, true);
        

        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[]
        {
            new Action<CommandBuffer, RenderTextureDescriptor, int, int>((drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) =>
            {
                // Passing the mask target in place of fromRtId means the layer's own image is
                // ignored, and blurring starts from whatever the contributors wrote into the
                // outline mask.
                genericBlur[0](drawLayersBuffer, layerRtDescriptor, LayerEffectRenderer.outlineMaskRtId, toRtId);
            }),

            genericBlur[1],

            outlineShader,
        };

    }
}
