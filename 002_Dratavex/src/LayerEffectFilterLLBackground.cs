/*
 * Blurs a background layer and shifts it horizontally, using values read from DialogueLL's static
 * fields each time the passes run. The pass list is the two shared blur passes followed by one
 * offset pass. The offset therefore applies to the already blurred image, and the offset material
 * is made once per component.
 */
using Dratavex;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LayerEffectFilterLLBackground : LayerEffectFilter_Base
{
    private Material _offsetMaterial;

    public override bool VisibleThisFrame() {
        // The filter is skipped only when the blur is zero and the offset is exactly zero. A
        // negative offset still enables it.
        return DialogueLL.bgBlurAmt > 0 || DialogueLL.bgOffset != 0;
    }

    private Material getOffsetMaterial() {
        if (!_offsetMaterial)
            _offsetMaterial = new Material(Resources.Load<Material>("LayerEffectFilterOffsetMaterial"));
        return _offsetMaterial;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        // Blur strength is scaled by 20, so a bgBlurAmt of 0.5 becomes a blurAmt of 10. Backup
        // mode is off, so no backupRT copy is made.
        var blurPasses = LayerEffectFilterBlur.GetBlurPasses(false, false, DialogueLL.bgBlurAmt * 20, 1, false, false);
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[] {
            blurPasses[0],
            blurPasses[1],
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // Perform the background offset adjustment
                drawLayersBuffer.SetGlobalVector("LE_Offset", new Vector4(DialogueLL.bgOffset, 0, 0, 0));
                // The offset pass has to clear and set its own target because it follows the blur
                // and writes to a fresh destination.
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, getOffsetMaterial());
            }
        };
    }
}
