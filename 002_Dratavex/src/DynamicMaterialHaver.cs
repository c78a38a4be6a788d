/*
 * Abstract base for sortable layer effects that own a blend material. Subclasses create the
 * material in loadAllMaterialResources and set its values in applyMyProperties. Loading runs only
 * while _blendMaterial is still null, and properties are reapplied every frame from Update as well
 * as on the first getBlendMaterial call.
 */
using UnityEngine;
using UnityEngine.Rendering;

public abstract class DynamicMaterialHaver : LayerEffectSortable {
	/// <summary>
	/// Must be assigned by loadAllMaterialResources; while it stays null, every preparation call
	/// runs the load again.
	/// </summary>
	protected Material _blendMaterial;
	
	////////////////////////////////////////////////////////////////////
	/// ABSTRACT
	///////////////////////////////////
	protected abstract void loadAllMaterialResources ();
	protected abstract void applyMyProperties ();
	
	////////////////////////////////////////////////////////////////////
	/// CONVENIENCES
	///////////////////////////////////
	protected static void EnableOrDisableKeyword (Material mat, string key, bool enabled) {
		if (enabled == true) {
			mat.EnableKeyword(key);
		} else {
			mat.DisableKeyword(key);
		}
	}
		
	
	////////////////////////////////////////////////////////////////////
	/// EXPOSED METHODS
	///////////////////////////////////
	public Material getBlendMaterial () {
		// Loads the material if it is still missing and then applies the current properties, so
		// callers receive a configured material.
		prepareBlendMaterialWithOptionalSetup(true);
		return _blendMaterial;
	}
	
	
	////////////////////////////////////////////////////////////////////
	/// INTERNAL
	///////////////////////////////////
	private void prepareBlendMaterialWithOptionalSetup (bool autoSetup) {
		// Once the material exists, neither loading nor the autoSetup property pass runs again
		// from here.
		if (_blendMaterial != null) {
			return;
		}
		
		loadAllMaterialResources();
		
		if (autoSetup == true) {
			applyAllMaterialProperties();
		}
	}
	
	
	////////////////////////////////////////////////////////////////////
	/// APPLY MATERIAL PROPERTIES
	///////////////////////////////////
	private void applyAllMaterialProperties () {
		// Passes false so that a first-time load from here does not recurse back into this method
		// before applyMyProperties runs.
		prepareBlendMaterialWithOptionalSetup(false);
		applyMyProperties();
	}
	
	
	////////////////////////////////////////////////////////////////////
	/// OVERRIDES
	///////////////////////////////////
	private void Update () {
		// Runs every frame, so property changes reach the material without an explicit call.
		applyAllMaterialProperties();
	}
}
