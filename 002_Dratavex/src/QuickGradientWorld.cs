/*
 * Drives the gradient on a SpriteRenderer: the built material goes into sharedMaterial, and
 * per-object values are gathered in one reused MaterialPropertyBlock that reaches the renderer
 * only when CommitVirtualPropBlock runs at the end of ApplyChanges.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;


public class QuickGradientWorld : QuickGradientBase {
	
	
	private MaterialPropertyBlock myMPB;
	
	private SpriteRenderer GetRenderer() {
		return GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Created on first use and kept, so values set between commits collect in the same block.
	/// </summary>
	private MaterialPropertyBlock GetMPB () {
		if (myMPB == null) {
			myMPB = new MaterialPropertyBlock();
		}
		return myMPB;
	}

	public override void SetRendererMaterial(Material newMaterial) {
		GetRenderer().sharedMaterial = newMaterial;
	}

	public override void VPB_SetFloat(string key, float val) {
		GetMPB().SetFloat(key, val);
	}
	public override void VPB_SetVector(string key, Vector4 val) {
		GetMPB().SetVector(key, val);
	}
	public override void VPB_SetInt(string key, int val) {
		GetMPB().SetInt(key, val);
	}
	public override void VPB_SetVectorArray(string key, Vector4[] val) {
		GetMPB().SetVectorArray(key, val);
	}
	public override void VPB_SetFloatArray(string key, float[] val) {
		GetMPB().SetFloatArray(key, val);
	}

	public override void CommitVirtualPropBlock() {
		// SetPropertyBlock copies the block's values to this renderer, so objects sharing the
		// material keep their own colours.
		GetRenderer().SetPropertyBlock(GetMPB());
	}

	public override void setEnabledness(bool newState){
		GetRenderer().enabled = newState;
	}

	protected override bool uiMode(){
		return false;
	}
}
