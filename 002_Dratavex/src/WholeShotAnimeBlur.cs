/*
 * Whole-shot blur that always runs. Unless overrideSceneDefault is set, it ignores its own fields
 * and uses a blur of 10 and a fade of 0.25.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class WholeShotAnimeBlur : LayerEffectFilterCompPseudograb_Base
{
    public bool overrideSceneDefault;
    public float distance;
    [Range(0, 1)]
    public float intensity;

    /// <summary>
    /// Always true, so the blur runs even when intensity is zero.
    /// </summary>
    public override bool VisibleThisFrame() {
        return true;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        return LayerEffectFilterBlur.GetBlurPasses(false, false, overrideSceneDefault ? distance : 10, overrideSceneDefault ? intensity : 0.25f, false, false);
    }
}
