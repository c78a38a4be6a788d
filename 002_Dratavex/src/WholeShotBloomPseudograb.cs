/*
 * Whole-shot bloom built from three passes. A cutoff pass redraws the frame through the
 * BloomLowCutoff material using the cutoff range and colour. The shared two-pass blur then spreads
 * that result, with intensity used as its fade amount. Finally, the composite adds the result on
 * top of the shot.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class WholeShotBloomPseudograb : LayerEffectFilterCompPseudograb_Base
{
    public float radius = 10;
    [Range(0, 1)]
    public float intensity = 1;

    public Color color = Color.white;

    /// <summary>
    /// The cutoffs are sent as LE_bloomCutoffStart and LE_bloomCutoffEnd. Nothing here requires
    /// cutoffLo to stay at or below cutoffHi.
    /// </summary>
    [Range(0, 1)]
    public float cutoffLo = 0.5f;
    [Range(0, 1)]
    public float cutoffHi = 0.6f;

    private Material _cutoffMaterial;

    public override bool VisibleThisFrame() {
        // A zero or negative radius or intensity skips all three passes.
        return radius > 0 && intensity > 0;
    }

    private Material getCutoffMaterial() {
        if (!_cutoffMaterial)
            _cutoffMaterial = new Material(Resources.Load<Material>("BloomLowCutoff"));
        return _cutoffMaterial;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        // intensity becomes the second blur pass's LE_FadeFrac. With backup mode off, there is no
        // backupRT to composite.
        var blurPasses = LayerEffectFilterBlur.GetBlurPasses(false, false, radius, intensity, false, false);
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[] {
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // These globals must be set before the blit in the same pass, because the cutoff
                // material reads them at draw time.
                drawLayersBuffer.SetGlobalFloat("LE_bloomCutoffStart", cutoffLo);
                drawLayersBuffer.SetGlobalFloat("LE_bloomCutoffEnd", cutoffHi);
                drawLayersBuffer.SetGlobalColor("LE_bloomColor", color);
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, getCutoffMaterial());
            },
            blurPasses[0],
            blurPasses[1]
        };
    }

    /// <summary>
    /// Unlike the layer bloom, there is no backup copy to composite first, so only the additive
    /// layer is drawn.
    /// </summary>
    public override void CustomCompPass(CommandBuffer drawLayersBuffer, Action<int, GameObject, LayerEffectBlendMode?> compositeLayerOntoLayer, int fromRtId) {
        // Now on top of all that, additively add the result of the bloom pass  /!\   This is the actual point of this custom pass  /!\
        compositeLayerOntoLayer(fromRtId, gameObject, LayerEffectBlendMode.Add);
    }
}
