/*
 * Sprite back end for the gradient renderer. The setters collect values in one lazily created
 * MaterialPropertyBlock, and none of them reach the SpriteRenderer until CommitVirtualPropBlock
 * applies the block. The material itself is assigned as the shared material, so values set per
 * object travel only through the block.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickGradient3DRenderer : QuickGradient2D3DRenderer
{
    MaterialPropertyBlock myMPB;
    SpriteRenderer GetRenderer()
    {
        return GetComponent<SpriteRenderer>();
    }
    /// <summary>
    /// Creates the block on first use and reuses it afterwards, so values set before earlier
    /// commits stay in it.
    /// </summary>
    MaterialPropertyBlock GetMPB()
    {
        if (myMPB == null)
        {
            myMPB = new MaterialPropertyBlock();
        }
        return myMPB;
    }
    public override void SetRendererMaterial(Material newMaterial)
    {
        GetRenderer().sharedMaterial = newMaterial;
    }

    public override void VPB_SetFloat(string key, float val)
    {
        GetMPB().SetFloat(key, val);
    }
    public override void VPB_SetInt(string key, int val)
    {
        GetMPB().SetInt(key, val);
    }
    public override void VPB_SetVectorArray(string key, Vector4[] val)
    {
        GetMPB().SetVectorArray(key, val);
    }
    public override void VPB_SetFloatArray(string key, float[] val)
    {
        GetMPB().SetFloatArray(key, val);
    }
    /// <summary>
    /// Has to follow the setters; until it runs, the sprite keeps the values from the previous
    /// commit.
    /// </summary>
    public override void CommitVirtualPropBlock()
    {
        GetRenderer().SetPropertyBlock(GetMPB());
    }
    public override void setEnabledness(bool newState)
    {
        GetRenderer().enabled = newState;
    }
}
