/*
 * Sends the blur value to the sprite renderer's _BlurRad property through a MaterialPropertyBlock,
 * also in the editor, and re-sends it only when it changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlurPlane : MonoBehaviour {

	MaterialPropertyBlock myMPB;
	SpriteRenderer myRenderer;

	[Range(0f, 1f/1000f)] public float blur = 0.5f/1000f;
	/// <summary>
	/// -1 lies outside the slider range, so the first comparison sees a change.
	/// </summary>
	float oldBlur = -1f;

	void Start(){
		refreshProperties();
	}

	void Update () {
		if(blur != oldBlur){
			refreshProperties();
		}
	}

	void refreshProperties(){
		if(myMPB == null){
			myMPB = new MaterialPropertyBlock();
		}
		if(myRenderer == null){
			myRenderer = GetComponent<SpriteRenderer>();
		}

		myMPB.SetFloat("_BlurRad", blur);
		myRenderer.SetPropertyBlock(myMPB);

		oldBlur = blur;
	}
}
