/*
 * Blurs and darkens the whole shot together based on fadeFrac, with solid alpha on. For example,
 * fadeFrac 0.5 and fullDarkness 1 give a blur of 15 and a fade of 0.5.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class WholeShotBlurAndDarkenPseudograb : LayerEffectFilterCompPseudograb_Base
{
    [Range(0, 1)]
    public float fadeFrac;
    [Range(0, 1)]
    public float fullDarkness = 1;

    public override bool VisibleThisFrame() {
        return fadeFrac > 0;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        return LayerEffectFilterBlur.GetBlurPasses(false, false, Mathf.Max(0, fadeFrac * 30), 1 - (fadeFrac * fullDarkness), true, false);
    }
}
