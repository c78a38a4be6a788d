/*
 * Single pass that redraws the whole shot through a chromatic aberration material, with Intensity
 * sent as LE_FadeFrac.
 */
using Dratavex;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class WholeShotChromaticAberrationPseudograb : LayerEffectFilterCompPseudograb_Base
{
    [Range(0, 1)]
    public float Intensity;

    /// <summary>
    /// Static, so one material instance is shared by every component of this type.
    /// </summary>
    private static Material _caMaterial;

    public override bool VisibleThisFrame() {
        // An Intensity of zero or below skips the pass entirely.
        return Intensity > 0;
    }

    private static Material getChromaticAberrationMaterial() {
        if (!_caMaterial)
            _caMaterial = new Material(Resources.Load<Material>("LayerEffectChromaticAberrationMaterial"));
        return _caMaterial;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[] {
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // Perform the adjustments
                drawLayersBuffer.SetGlobalFloat("LE_FadeFrac", Intensity);
                // LE_FadeFrac is the same global that the blur passes set, so it must be written
                // here before the blit rather than left at its earlier value.
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, getChromaticAberrationMaterial());
            }
        };

    }
}
