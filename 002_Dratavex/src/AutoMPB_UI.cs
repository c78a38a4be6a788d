using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ImageMaskableAutoMPB))]
public abstract class AutoMPB_UI : AutoMPB_Base {
    protected Image myImage;
    protected Material oldMat; // to see if the material has changed

    protected abstract Material getMaterial();

    virtual protected void setupMaterialIfNecessary() {
        if (myImage == null) {
            setupMaterial();
        }
    }

    virtual protected void setupMaterial() {
        // assuming only Images for now, but generalize if needed
        myImage = GetComponent<Image>();

        // unclear if this is required, but as far as I know this makes for a cleaner first run
        if (oldMat) {
            DestroyImmediate(oldMat);
        }

        // Each setup makes a fresh material copy so setting properties never touches the shared
        // asset.
        myImage.material = new Material(getMaterial());
        oldMat = myImage.material; // no telling when the Image class will make its own copy
    }

    protected override void reassignAllProps() {
        setupMaterialIfNecessary();
        // materialForRendering is the masked copy actually drawn, so properties set only on
        // material would be lost.
        SetPropsOnSpecifiedMaterial(myImage.materialForRendering); // do this to make sure it beats out the "GetModifiedMaterial()" in the ImageMaskable code
    }

    protected override void LateUpdate() {
        base.LateUpdate();

        // in case the material changed (this doesn't get picked up by the above system)
        if ((myImage == null) || (myImage.material != oldMat)) {
            myImage = null;
            reassignAllProps(); // do this instead of setupMaterial so that we get functionality in edit mode
        }
    }

    public void SetPropsOnSpecifiedMaterial(Material newMaterial) {
        setupPropsIfNecessary();
        foreach (ShaderNamedProp curNamedProp in floatProps) {
            if (curNamedProp.shaderPropName != null) {
                newMaterial.SetFloat(curNamedProp.shaderPropName, (float)curNamedProp.prop.GetValue(this));
            }
        }

        foreach (ShaderNamedProp curNamedProp in intProps) {
            if (curNamedProp.shaderPropName != null) {
                // Ints are sent through SetFloat.
                newMaterial.SetFloat(curNamedProp.shaderPropName, (int)curNamedProp.prop.GetValue(this));
            }
        }

        foreach (ShaderNamedProp curNamedProp in colorProps) {
            if (curNamedProp.shaderPropName != null) {
                newMaterial.SetColor(curNamedProp.shaderPropName, (Color)curNamedProp.prop.GetValue(this));
            }
        }
    }
}
