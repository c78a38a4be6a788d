/*
 * UI-image back end for the gradient renderer. Each setter writes straight to the material of the
 * Image on the same GameObject, so values take effect without a separate commit step. The Image is
 * fetched with GetComponent on every call rather than cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickGradient2DRenderer : QuickGradient2D3DRenderer
{
    Image GetRenderer()
    {
        return GetComponent<Image>();
    }
    Material GetMat()
    {
        return GetRenderer().material;
    }
    public override void SetRendererMaterial(Material newMaterial)
    {
        GetRenderer().material = newMaterial;
    }

    public override void VPB_SetFloat(string key, float val)
    {
        GetMat().SetFloat(key, val);
    }
    public override void VPB_SetInt(string key, int val)
    {
        GetMat().SetInt(key, val);
    }
    public override void VPB_SetVectorArray(string key, Vector4[] val)
    {
        GetMat().SetVectorArray(key, val);
    }
    public override void VPB_SetFloatArray(string key, float[] val)
    {
        GetMat().SetFloatArray(key, val);
    }
    /// <summary>
    /// Nothing to apply here, since every setter above has already written to the material.
    /// </summary>
    public override void CommitVirtualPropBlock()
    {
        //lol we don't need this method.
    }
    public override void setEnabledness(bool newState)
    {
        GetRenderer().enabled = newState;
    }
}
