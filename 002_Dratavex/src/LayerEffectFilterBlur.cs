using Dratavex;
using GalmeTor;
using System;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Two-pass separable blur. Gaussian mode blurs along X and then Y, while bokeh mode uses two
/// diagonal axes.
/// </summary>
public class LayerEffectFilterBlur : LayerEffectFilter_Base
{
    public bool bokehMode;
    public float blurAmt;

    private static Material _blurMaterial;
    private static Material _bokehMaterial;
    private static Material _blitMaterial;

    /// <summary>
    /// This holds -1 until the property ID is first looked up, and after that it caches the ID.
    /// </summary>
    private static int _backupRtId = -1;

    // This is just a little convenience. These vectors scheme basically emulate 45 degree angles in every blur shader axis.
    // The UV scale breaks the 45degrees but  we use this max45 thing to keep track of the intent in a way that's easy to change if we remake the plane or tweak the camera.
    private static Vector4 gaussianAxis1 = new Vector4(1, 0, 0, 0),
                           gaussianAxis2 = new Vector4(0, 1, 0, 0),
                           bokehAxis1 = new Vector4(0.5f, 1, 0, 0),
                           bokehAxis2 = new Vector4(0.5f, -1, 0, 0);


    public override bool VisibleThisFrame() {
        return blurAmt > 0;
    }

    public override Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetFilterPasses() {
        return GetBlurPasses(bokehMode, false, blurAmt, 1, false, false);
    }

    private static Material getBlurMaterial() {
        if (!_blurMaterial)
            _blurMaterial = new Material(Resources.Load<Material>("LayerEffectBlurMaterial"));
        return _blurMaterial;
    }

    private static Material getBokehMaterial() {
        if (!_bokehMaterial)
            _bokehMaterial = new Material(Resources.Load<Material>("LayerEffectBokehMaterial"));
        return _bokehMaterial;
    }

    private static Material getBlitMaterial() {
        if (!_blitMaterial)
            _blitMaterial = new Material(Resources.Load<Material>("LayerEffectFlipSafeBlitMaterial"));
        return _blitMaterial;
    }

    /// <summary>
    /// The backup RT is shared through a global ID. Whoever reads it must release it after the pass
    /// that consumes it.
    /// </summary>
    public static int getBackupRtId() {
        if (_backupRtId == -1) _backupRtId = Shader.PropertyToID("backupRT");
        return _backupRtId;
    }

    /// <summary>
    /// The second pass reads the first pass's output as its input. When backupMode is true, the
    /// caller must release the backup RT later.
    /// </summary>
    public static Action<CommandBuffer, RenderTextureDescriptor, int, int>[] GetBlurPasses(bool bokehMode, bool backupMode, float blurAmt, float fadeAmt, bool solidAlpha, bool disableDither) {
        return new Action<CommandBuffer, RenderTextureDescriptor, int, int>[] {
            // Blur in one direction
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // The unblurred layer is copied before any blurring, so bloom and rim light can
                // read the original image afterwards.
                if (backupMode) {
                    drawLayersBuffer.GetTemporaryRT(getBackupRtId(), layerRtDescriptor, FilterMode.Bilinear);
                    drawLayersBuffer.Blit(fromRtId, getBackupRtId(), getBlitMaterial());
                }
                // We use a shrunken texture so that the blur can have a larger radius effectively by using smaller buffers
                //   but this raises a problem where the background fades into the alpha area if it takes up less than one full pixel of the buffer texture
                blurAmt = Mathf.Max(0, blurAmt);
                bool needsShrunkenBuffer = false;
                if (!bokehMode) {
                    float shrinkageFactor = 10; // It's 10 because of the blur shader math
                    // This is the number of source pixels for each shrunken pixel. For example,
                    // blurAmt 500 with width 4000 gives 500/5000/10*4000 = 40, so the buffer
                    // becomes about 100 pixels wide.
                    float shrinkage = blurAmt / 5000 / shrinkageFactor * layerRtDescriptor.width;
                    // The mips are built from the unshrunken source, before any copy.
                    drawLayersBuffer.GenerateMips(fromRtId);
                    // If the ratio is 1 or less, shrinking would not reduce the buffer, so the
                    // full-size source is used.
                    needsShrunkenBuffer = shrinkage > 1;
                    if (needsShrunkenBuffer) {
                        int shrunkenRtId = Shader.PropertyToID("shrunkRT");
                        RenderTextureDescriptor shrunkenDescr = layerRtDescriptor;
                        shrunkenDescr.width = Mathf.RoundToInt(shrunkenDescr.width / shrinkage);
                        shrunkenDescr.height = Mathf.RoundToInt(shrunkenDescr.height / shrinkage);
                        drawLayersBuffer.GetTemporaryRT(shrunkenRtId, shrunkenDescr, FilterMode.Bilinear);
                        drawLayersBuffer.Blit(fromRtId, shrunkenRtId, getBlitMaterial());
                        // Only the local parameter is rebound. The caller's fromRtId is untouched.
                        fromRtId = shrunkenRtId;
                    }
                }
                drawLayersBuffer.SetGlobalFloat("LE_ScreenBlurAmt", Mathf.Max(0, blurAmt));
                // The first pass never fades. fadeAmt is applied only once, in the second pass.
                drawLayersBuffer.SetGlobalFloat("LE_FadeFrac", 1);
                drawLayersBuffer.SetGlobalVector("LE_AxisMask", bokehMode ? bokehAxis1 : gaussianAxis1);
                drawLayersBuffer.SetKeyword("LE_Dither", false);
                drawLayersBuffer.SetKeyword("LE_SolidAlpha", false);
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, bokehMode ? getBokehMaterial() : getBlurMaterial());
                // After rebinding, fromRtId points to the shrunken temporary, so only that
                // temporary is released and the caller's RT is left alone.
                if (needsShrunkenBuffer) {
                    drawLayersBuffer.ReleaseTemporaryRT(fromRtId);
                }
            },
            // Blur in the other direction
            (drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId) => {
                // The mips are rebuilt because toRtId from the first pass is this pass's new
                // source.
                drawLayersBuffer.GenerateMips(fromRtId);
                drawLayersBuffer.SetGlobalFloat("LE_FadeFrac", fadeAmt);
                drawLayersBuffer.SetGlobalVector("LE_AxisMask", bokehMode ? bokehAxis2 : gaussianAxis2);
                drawLayersBuffer.SetKeyword("LE_Dither", !disableDither);
                drawLayersBuffer.SetKeyword("LE_SolidAlpha", solidAlpha);
                drawLayersBuffer.SetRenderTarget(toRtId);
                drawLayersBuffer.ClearRenderTarget(true, true, Color.clear);
                drawLayersBuffer.Blit(fromRtId, toRtId, bokehMode ? getBokehMaterial() : getBlurMaterial());
            }
        };
    }
}
