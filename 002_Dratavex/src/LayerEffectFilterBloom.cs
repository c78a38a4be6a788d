using System;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Bloom blurs a backup of the layer and then adds the blurred result back on top of it. The backup
/// is taken in the first blur pass, which is why backupMode is true here.
/// </summary>
public class LayerEffectFilterBloom : LayerEffectFilterComp_Base
{
    public float blurAmt;
    public float bloomIntensity;

    /// <summary>
    /// Either value at zero leaves nothing to add, so the filter is skipped.
    /// </summary>
    public override bool VisibleThisFrame() {
        return blurAmt > 0 && bloomIntensity > 0;
    }

    // The real work is all in the blur, sans dither because we want it as even as possible even when applied in scenarios that might read it as "alpha."
    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        return LayerEffectFilterBlur.GetBlurPasses(false, true, blurAmt, bloomIntensity, false, true);
    }

    // This custom composite pass is just responsible for applying the bloom result "additively."
    public override void CustomCompPass(CommandBuffer drawLayersBuffer, Action<int, GameObject, LayerEffectBlendMode?> compositeLayerOntoLayer, int fromRtId) {
        // Grab the pre-pass feedback
        compositeLayerOntoLayer(LayerEffectFilterBlur.getBackupRtId(), gameObject, null);
        // Free up this temporary varriable, which is almost certainly no longer needed after that last pass
        drawLayersBuffer.ReleaseTemporaryRT(LayerEffectFilterBlur.getBackupRtId());
        // Now on top of all that, additively add the result of the bloom pass  /!\   This is the actual point of this custom pass  /!\
        compositeLayerOntoLayer(fromRtId, gameObject, LayerEffectBlendMode.Add);
    }
}
