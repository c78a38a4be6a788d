/*
 * Copies values read by reflection from the members listed in floatProps, intProps and colorProps
 * onto one MaterialPropertyBlock and applies it to this object's MeshRenderer, so each object gets
 * its own shader values without editing the shared material. LateUpdate watches for a lost
 * renderer or a swapped shared material and then rebuilds the block.
 */
using UnityEngine;

public abstract class AutoMPB : AutoMPB_Base
{
    private MeshRenderer myRenderer;
    private Material oldMat;
    private MaterialPropertyBlock myMPB;

    /// <summary>
    /// setupPropsIfNecessary runs before the three lists are read, and entries whose shaderPropName
    /// is null are skipped.
    /// </summary>
    protected override void reassignAllProps()
    {
        if (myMPB == null)
        {
            myMPB = new MaterialPropertyBlock();
        }

        setupPropsIfNecessary();

        foreach (ShaderNamedProp floatProp in floatProps)
        {
            if (floatProp.shaderPropName != null)
            {
                myMPB.SetFloat(floatProp.shaderPropName, (float)floatProp.prop.GetValue(this));
            }
        }

        foreach (ShaderNamedProp intProp in intProps)
        {
            if (intProp.shaderPropName != null)
            {
                myMPB.SetFloat(intProp.shaderPropName, (int)intProp.prop.GetValue(this));
            }
        }

        foreach (ShaderNamedProp colorProp in colorProps)
        {
            if (colorProp.shaderPropName != null)
            {
                myMPB.SetColor(colorProp.shaderPropName, (Color)colorProp.prop.GetValue(this));
            }
        }

        // oldMat records which shared material the block was built for, and LateUpdate compares
        // against it.
        if (!myRenderer || !oldMat)
        {
            myRenderer = GetComponent<MeshRenderer>();
            oldMat = myRenderer.sharedMaterial;
        }
        myRenderer.SetPropertyBlock(myMPB);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        // Clearing myRenderer forces reassignAllProps to re-fetch the renderer and record the new
        // sharedMaterial as oldMat, so this check stops firing until the material changes again.
        if (!myRenderer || myRenderer.sharedMaterial != oldMat)
        {
            myRenderer = null;
            reassignAllProps();
        }
    }
}
