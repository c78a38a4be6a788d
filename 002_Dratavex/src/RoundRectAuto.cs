using UnityEngine;
using UnityEngine.UI;
using GalmeTor;

/// <summary>
/// Runs in edit mode too, so the shader values refresh while the rect is resized in the editor.
/// </summary>
[ExecuteInEditMode]
public class RoundRectAuto : AutoMPB_UI
{
    [ShaderProperty] [HideInInspector] public float margin;    // in local pixels
    [ShaderProperty] public float radius = 50; // in local pixels
    [ShaderProperty] public float stroke = 10; // in local pixels
    [ShaderProperty] public Color outlineColor = Color.black, fillColor = Color.white;
    [ShaderProperty] [Range(0, 1)] [HideInInspector] public float fracStart;
    [ShaderProperty] [Range(0, 1)] [HideInInspector] public float fracEnd = 1;
    [HideInInspector] public float boilStrength;
    [ShaderProperty] [HideInInspector] public float boilAmp;
    [HideInInspector] public float boilTightness;
    [ShaderProperty] [HideInInspector] public float boilFreq;
    [ShaderProperty] [HideInInspector] public float boilTime;
    [ShaderProperty] [HideInInspector] public float sizeW;
    [ShaderProperty] [HideInInspector] public float sizeH;
    [ShaderProperty] [HideInInspector] public float scale; // possibly not used!  Tags along with size perhaps, but not needed by shader
    [ShaderProperty] [HideInInspector] public float screenScale;  // possibly not used!
    
    private RectTransform myRect;
    
    // taken from original RoundBase
    private RectTransform myCanvasRect;

    /// <summary>
    /// Loaded by name from a Resources folder, so the material asset must keep the name
    /// "RoundRectAuto".
    /// </summary>
    protected override Material getMaterial() { return Resources.Load<Material>("RoundRectAuto"); }
    
    /// <summary>
    /// The shape is drawn entirely by the shader, so the Image must carry no sprite.
    /// </summary>
    protected override void setupMaterial() { //  uiMaterial always exists; sprite is only assigned sometimes in EditMode it seems

        base.setupMaterial();

        // ensure the geometric sprite's always fully null, so Sprite3 shader's _TexelSize doesn't intereferere (somehow)
        if (myImage.sprite) {
            // The sprite can get assigned again in edit mode, so it is cleared every time the
            // material is set up.
            myImage.sprite = null;
        }
        
        
    }
    
    /// <summary>
    /// Fills in every derived shader property before the base uploads them, so the shader never
    /// gets last frame's values.
    /// </summary>
    protected override void LateUpdate() {

        // do some setup
        if (!myRect) {
            myRect = GetComponent<RectTransform>();
        }

        if (!myCanvasRect) {
            // Needs a Canvas on a parent; with none, GetComponentInParent returns null and this
            // line throws.
            myCanvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        }

        sizeW = myRect.sizeDelta.x;
        sizeH = myRect.sizeDelta.y;
        scale = myRect.lossyScale.x;
        screenScale = myCanvasRect.lossyScale.x;

        
        // With radius 50 and boilTightness 1, boilFreq is 50 / 180, about 0.28.
        boilFreq = boilTightness * radius / 180;
        boilAmp = boilStrength * radius * 0.12f;
        // Half the stroke, plus the boil, plus 8 pixels. With stroke 10, radius 50 and
        // boilStrength 1: 5 + 6 + 8 = 19.
        margin = stroke / 2 + boilAmp + 8f;

        // do the base's stuff after OUR refresh() does it's stuff, particularly the shader upload
        base.LateUpdate();
        
    }
}
