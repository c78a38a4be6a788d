/*
 * Abstract Unity component that lets gradient code drive either a UI image or a sprite through one
 * set of calls. Subclasses route material assignment, the VPB_ setters and enabling to their own
 * renderer. CustomizeMaterial turns on one of two shader keywords from the radial flag.
 */
using UnityEngine;

public abstract class QuickGradient2D3DRenderer : MonoBehaviour
{
    public bool radial = true;
    private bool oldRadial = false;
    public abstract void SetRendererMaterial(Material newMaterial);
    public abstract void VPB_SetFloat(string key, float val);
    public abstract void VPB_SetInt(string key, int val);
    public abstract void VPB_SetVectorArray(string key, Vector4[] val);
    public abstract void VPB_SetFloatArray(string key, float[] val);
    public abstract void CommitVirtualPropBlock();
    public abstract void setEnabledness(bool newState);
    /// <summary>
    /// Returns true once after radial changes, because the stored copy is updated on every call.
    /// oldRadial starts false, so a first call with radial true returns true.
    /// </summary>
    public bool OverrideDirty()
    {
        bool sendback = radial != oldRadial;
        oldRadial = radial;
        return sendback;
    }
    /// <summary>
    /// Both keywords are cleared first, so exactly one stays enabled.
    /// </summary>
    public void CustomizeMaterial(Material newMaterial)
    {
        newMaterial.DisableKeyword("gradRadial");
        newMaterial.DisableKeyword("gradLinear");
        newMaterial.EnableKeyword(radial ? "gradRadial" : "gradLinear");
    }
}
