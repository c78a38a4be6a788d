/*
 * Draws a layer through a rim material that is fed a blurred copy of the layer, a light-direction
 * offset, tints and blend modes. The shared blur runs in backup mode, so its first pass copies the
 * unblurred layer to backupRT before blurring. The third pass then receives that copy as
 * LE_OrigImg alongside the blurred input. The passes therefore depend on their order: the rim pass
 * would read an empty or stale backup if the blur passes did not run first.
 */
using Dratavex;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LayerEffectFilterRimlight : LayerEffectFilter_Base
{
    /// <summary>
    /// Each value is cast to int and sent to the shader, so the order matters: NONE=0, Add=1,
    /// Multiply=2, Divide=3.
    /// </summary>
    public enum CharacterLightingBlends
    {
        NONE,
        Add,
        Multiply,
        Divide,
    }

    /// <summary>
    /// The Range attributes only limit the inspector sliders. Code can still assign values outside
    /// them.
    /// </summary>
    [Range(5, 45)]
    public float blurAmt = 5;

    [Range(0, 1)]
    public float lightAng = 0.4f;

    [Range(0, 150)]
    public float lightDist = 10;

    [Range(0.5f, 2f)]
    public float softEdgeWidthTweak = 1;

    [Space]
    public CharacterLightingBlends rimBlend = CharacterLightingBlends.Divide;
    public Color rimTint = Color.grey;
    [Space]
    public CharacterLightingBlends frontBlend;
    public Color frontTint = Color.grey;

    private Material _blitMaterial;
    private Material _offsetRimMaterial;

    /// <summary>
    /// Always true, so all three passes run every frame, even with grey tints and NONE blends.
    /// </summary>
    public override bool VisibleThisFrame() {
        return true;
    }

    private Material getBlitMaterial() {
        if (!_blitMaterial)
            _blitMaterial = new Material(Resources.Load<Material>("LayerEffectFlipSafeBlitMaterial"));
        return _blitMaterial;
    }

    private Material getOffsetRimMaterial() {
        if (!_offsetRimMaterial)
            _offsetRimMaterial = new Material(Resources.Load<Material>("LayerEffectOffsetRimMaterial"));
        return _offsetRimMaterial;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        // Backup mode makes the first blur pass save the unblurred layer in backupRT, which the
        // rim pass reads later.
        var blurPasses = LayerEffectFilterBlur.GetBlurPasses(false, true, blurAmt, 1, false, false);
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[] {
            blurPasses[0],
            blurPasses[1],
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // Perform the adjustment
                var ang = (Mathf.PI * 2) * (0.25f - lightAng);
                // lightAng is a fraction of a turn, with 0 pointing up and larger values turning
                // clockwise. For 0.4, ang = 2π(0.25 − 0.4) = −0.6π, so with lightDist 10 the
                // offset is about (−3.09, −9.51).
                var offset = new Vector2(Mathf.Cos(ang), Mathf.Sin(ang)) * lightDist;
                // The offset is divided by fixed sizes of 4200 by 2520 rather than by the
                // descriptor's size. For example, 10 px in x becomes about 0.0024 in UV.
                offset.x /= 4200f; offset.y /= 2520f; // Pixels to UV Space
                // backupRT holds the unblurred layer only because this filter ran the blur passes
                // in backup mode.
                drawLayersBuffer.SetGlobalTexture("LE_OrigImg", LayerEffectFilterBlur.getBackupRtId());
                drawLayersBuffer.SetGlobalVector("LE_Offset", offset);
                drawLayersBuffer.SetGlobalColor("LE_RimTint", rimTint);
                drawLayersBuffer.SetGlobalInt("LE_RimBlend", (int)rimBlend);
                drawLayersBuffer.SetGlobalColor("LE_FrontTint", frontTint);
                drawLayersBuffer.SetGlobalInt("LE_FrontBlend", (int)frontBlend);
                // softEdgeWidthTweak is passed to the shader unchanged as a multiplier.
                drawLayersBuffer.SetGlobalFloat("LE_RimEdgeSoftMultiplier", softEdgeWidthTweak);
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, getOffsetRimMaterial());
            }
        };
    }
}
