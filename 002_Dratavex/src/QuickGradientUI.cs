/*
 * Drives the gradient on a UI Image, writing each shader value straight onto the Image's material,
 * so committing has no work to do and Opacity 0 hides the Image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;


public class QuickGradientUI : QuickGradientBase {
	
	private Image GetRenderer() {
		return GetComponent<Image>();
	}

	private Material GetMat() {
		return GetRenderer().material;
	}

	public override void SetRendererMaterial(Material newMaterial) {
		GetRenderer().material = newMaterial;
	}


	public override void VPB_SetFloat(string key, float val) {
		GetMat().SetFloat(key, val);
	}
	public override void VPB_SetVector(string key, Vector4 val) {
		GetMat().SetVector(key, val);
	}
	public override void VPB_SetInt(string key, int val) {
		GetMat().SetInt(key, val);
	}
	public override void VPB_SetVectorArray(string key, Vector4[] val) {
		GetMat().SetVectorArray(key, val);
	}
	public override void VPB_SetFloatArray(string key, float[] val) {
		GetMat().SetFloatArray(key, val);
	}

	public override void CommitVirtualPropBlock() { //there simply is nothing to do here, the values are set on the material directly
	}

	public override void setEnabledness(bool newState){
		GetRenderer().enabled = newState;
	}


	protected override bool uiMode(){
		return true;
	}
}
