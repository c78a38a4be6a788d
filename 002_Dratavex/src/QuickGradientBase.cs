/*
 * Shared driver for a two-colour gradient drawn with the QuickGradient material, also running in
 * the editor. Subclasses decide how the material is assigned and where shader values go; this
 * class builds a material copy when the blend mode or the radial flag changes, then pushes
 * colours, stops, curve and opacity and commits them. ApplyChanges runs on enable and again in
 * LateUpdate only when Opacity changes, so other field edits show at the next enable or Opacity
 * change.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public abstract class QuickGradientBase : MonoBehaviour {
	public enum GradBlendMode {
		Alpha,
		Add,
		Subtract,
		Multiply
	}

	public Color middleColor = Color.red;

	public Color outerColor = Color.blue;

	[Range(0f,1f)]
	public float middleStop;

	[Range(0f, 1f)]
	public float outerStop = 1f;

	public float powerCurve = 1;

	[Range(0f, 1f)]
	public float Opacity = 1f;

	private float oldOpacity = 1f;

	/// <summary>
	/// Starts as Alpha, the enum's first value.
	/// </summary>
	private GradBlendMode oldBlendType;

	public GradBlendMode blendType;

	private Renderer myRenderer;
	private Material refMaterial;

	public bool radial = true;
	/// <summary>
	/// Starts false while radial defaults to true, so the first OverrideDirty call reports a change
	/// and a material gets built.
	/// </summary>
	private bool oldRadial;

	protected abstract bool uiMode();
	public abstract void SetRendererMaterial(Material newMaterial);
	public abstract void VPB_SetFloat(string key, float val);
	public abstract void VPB_SetInt(string key, int val);
	public abstract void VPB_SetVectorArray(string key, Vector4[] val);
	public abstract void VPB_SetVector(string key, Vector4 val);
	public abstract void VPB_SetFloatArray(string key, float[] val);
	public abstract void CommitVirtualPropBlock();
	public abstract void setEnabledness(bool newState);

	private void OnEnable() {
		oldOpacity = Opacity;
		ApplyChanges();
	}

	private void LateUpdate() {
		if (Opacity != oldOpacity) {
			ApplyChanges();
			oldOpacity = Opacity;
		}
	}

	void EnableOrDisableKeyword(Material mat, string key, bool enabled) {
		if (enabled) { mat.EnableKeyword(key); }
		else { mat.DisableKeyword(key); }
	}

	/// <summary>
	/// Opacity 0 disables the renderer, but the values are still set so raising Opacity shows
	/// current ones.
	/// </summary>
	private void ApplyChanges() {

		//If the gradient is set to 0 opacity we can just skip all the other changes and disable the gradient
		setEnabledness(Opacity > 0);
		
		//Create a new material and apply the new blend mode if the user changes it in the editor
		if (blendType != oldBlendType || OverrideDirty()) {

			// Renderer and reference material are cached after the first lookup; the reference
			// comes from Resources and is copied, not edited.
			if (!myRenderer) { myRenderer = GetComponent<Renderer>(); }
			if (!refMaterial){
				refMaterial = Resources.Load<Material>("QuickGradient");
			}

			Material newMat = new Material(refMaterial);

			//turn off depth buffer unless we change blend mode later
			bool depthBuffer = false;
			// No depth write and no depth test, drawn in the transparent queue.
			int depthTest = (int)CompareFunction.Disabled;
			RenderQueue rQueue = RenderQueue.Transparent;
			string RType = "Transparent";

			BlendMode SrcMode;
			BlendMode DstMode;
			BlendOp blendOP;
			bool doInvert;
			bool postInvMult;

			switch (blendType) {
				// Alpha: result = src × a + dst × (1 − a).
				case GradBlendMode.Alpha:
					SrcMode = BlendMode.SrcAlpha;
					DstMode = BlendMode.OneMinusSrcAlpha;
					blendOP = BlendOp.Add;
					doInvert = false;
					postInvMult = false;
					break;
				// Add: result = src × a + dst.
				case GradBlendMode.Add:
					SrcMode = BlendMode.SrcAlpha;
					DstMode = BlendMode.One;
					blendOP = BlendOp.Add;
					doInvert = false;
					postInvMult = false;
					break;
				// Subtract: ReverseSubtract gives dst − src × a, with the invert keyword on.
				case GradBlendMode.Subtract:
					SrcMode = BlendMode.SrcAlpha;
					DstMode = BlendMode.One;
					blendOP = BlendOp.ReverseSubtract;
					doInvert = true;
					postInvMult = false;
					break;
				// Multiply: result = src × dst, with postInvMult on.
				default: //'multiply' is the default
					SrcMode = BlendMode.DstColor;
					DstMode = BlendMode.Zero;
					blendOP = BlendOp.Add;
					doInvert = false;
					postInvMult = true;
					break;
			}

			newMat.SetInt("_ZWrite", depthBuffer ? 1 : 0);
			newMat.SetInt("_ZTest",	  depthTest);
			newMat.renderQueue = (int)rQueue;
			newMat.SetOverrideTag("RenderType", RType);
			newMat.SetInt("_SrcBlend", (int)SrcMode);
			newMat.SetInt("_DstBlend", (int)DstMode);
			newMat.SetInt("_BlendOp",  (int)blendOP);
			EnableOrDisableKeyword(newMat, "invert",			doInvert);
			EnableOrDisableKeyword(newMat, "postInvMult", postInvMult);
			CustomizeMaterial(newMat);

			//Swap out the Material
			SetRendererMaterial(newMat);

			// Recorded only after a rebuild, so later calls with the same mode skip this branch.
			oldBlendType = blendType;
		}

		VPB_SetVector(	"_MiddleColor", middleColor	);
		VPB_SetVector(	"_OuterColor",	outerColor	);
		VPB_SetFloat(	"_MiddleStop",	middleStop	);
		// Passed as a width: stops 0.2 and 1 give 0.8.
		VPB_SetFloat(	"_OuterRange",	outerStop - middleStop	);
		VPB_SetFloat(	"_PowerCurve",	powerCurve	);
		VPB_SetFloat(	"_Opacity", Opacity	);
		CommitVirtualPropBlock();
	}

	/// <summary>
	/// Reading clears the change, since oldRadial is updated; because of the || above it is not
	/// read when blendType already differs, and oldRadial then keeps its previous value.
	/// </summary>
	public bool OverrideDirty() {
		bool result = (radial != oldRadial);
		oldRadial = radial;
		return result;
	}

	/// <summary>
	/// Exactly one of gradRadial or gradLinear is left enabled.
	/// </summary>
	public void CustomizeMaterial(Material newMaterial) {
		newMaterial.DisableKeyword("gradRadial");
		newMaterial.DisableKeyword("gradLinear");
		newMaterial.EnableKeyword(radial ? "gradRadial" : "gradLinear");
	}
}
