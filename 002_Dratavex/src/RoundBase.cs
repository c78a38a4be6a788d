/*
 * Shared base for shader-drawn rounded UI shapes: it keeps radius, stroke, colour, boil and
 * drop-shadow settings and pushes them into a per-instance copy of the RoundRect material. Every
 * property setter stores its field and calls Refresh, which lazily creates the material and finds
 * the MarginImage, sizes that image's margin to fit stroke, boil and shadow, then uploads uniforms
 * and picks shader keywords. OnEnable discards the old material and references so Refresh rebuilds
 * them; Update then only feeds boilTime to the shader while boiling is on.
 */
using UnityEngine;
using UnityEngine.UI;

using GalmeTor;

public abstract class RoundBase : MonoBehaviour
{
    public MarginImage myMarginImg;
    protected Material myMat;
    
    [SerializeField] protected float radius; // in local pixels
    [SerializeField] protected float stroke; // in local pixels
    [SerializeField] protected Color outlineColor, fillColor;
    [SerializeField] protected bool horizBoil;

    [SerializeField] protected float dropShadowSize;
    [SerializeField] [Range(0, 1)] protected float dropShadowOpacity;
    [SerializeField] protected bool dropShadowFilled;
    /// <summary>
    /// Fixed padding in pixels added to the boil amplitude so the shape's edges keep room inside
    /// the image.
    /// </summary>
    private const float extraMargin = 8f;
    
    void PrepareRefsIfNecessary() {
        if (!myMat) {
            Image myImg = GetComponent<Image>();
            // A new Material copy per instance, so uniforms set here do not change the shared
            // RoundRect resource or other shapes.
            myMat = new Material(Resources.Load<Material>("RoundRect"));
            myImg.material = myMat;
        }

        if (!myMarginImg) {
            myMarginImg = GetComponent<MarginImage>();
            // Layout changes of the MarginImage re-run Refresh.
            myMarginImg.LayoutChanged += Refresh;
        }
    }

    public float Radius {
        get => radius;
        set {
            radius = value;
            Refresh();
        }
    }
    public float Stroke {
        get => stroke;
        set {
            stroke = value;
            Refresh();
        }
    }
    public Color OutlineColor {
        get => outlineColor;
        set {
            outlineColor = value;
            Refresh();
        }
    }
    public Color FillColor {
        get => fillColor;
        set {
            fillColor = value;
            Refresh();
        }
    }
    public bool HorizBoil {
        get => horizBoil;
        set {
            horizBoil = value;
            Refresh();
        }
    }
    public float DropShadowSize {
        get => dropShadowSize;
        set {
            dropShadowSize = value;
            Refresh();
        }
    }
    public float DropShadowOpacity {
        get => dropShadowOpacity;
        set {
            dropShadowOpacity = value;
            Refresh();
        }
    }
    public bool DropShadowFilled {
        get => dropShadowFilled;
        set {
            dropShadowFilled = value;
            Refresh();
        }
    }

    protected virtual void Refresh() {

        PrepareRefsIfNecessary();

        // Boil values scale with radius: radius 90, tightness 2 and strength 1 give freq 2*90/180
        // = 1 and amp 1*90*0.12 = 10.8, so the Margin uniform is 18.8.
        float boilFreq = boilTightness * radius / 180;
        float boilAmp = boilStrength * radius * 0.12f;
        float actualMargin = boilAmp + extraMargin;

        // prepare margin for boiling, stroke, AND extra for safety
        myMarginImg.MarginPixels = stroke / 2 + actualMargin + dropShadowSize;

        myMat.SetFloat("Margin", actualMargin);
        myMat.SetFloat("Radius", radius);
        myMat.SetFloat("Stroke", stroke);
        myMat.SetFloat("DropShadowSize", dropShadowSize);
        myMat.SetFloat("DropShadowOpacity", dropShadowOpacity);
        myMat.SetColor("OutlineColor", outlineColor);
        myMat.SetColor("FillColor", fillColor);
        // Uses CanvasVisibleDimensions as it stands at this point; a subclass that changes it
        // later in its own Refresh is not reflected in this upload.
        myMat.SetVector("MiddleRect", myMarginImg.CanvasVisibleDimensions);
        myMat.SetFloat("BoilAmp", boilAmp);
        myMat.SetFloat("BoilFreq", boilFreq);
        // Exactly one boil keyword ends up on: NONE when strength is zero or negative, otherwise
        // HORIZ or BOTH depending on horizBoil.
        if (boilStrength > 0) {
            myMat.SetKeyword("LE_BOILTYPE_NONE", false);
            myMat.SetKeyword("LE_BOILTYPE_HORIZ", horizBoil);
            myMat.SetKeyword("LE_BOILTYPE_BOTH", !horizBoil);
        } else {
            myMat.SetKeyword("LE_BOILTYPE_NONE", true);
            myMat.SetKeyword("LE_BOILTYPE_HORIZ", false);
            myMat.SetKeyword("LE_BOILTYPE_BOTH", false);
        }
        
        // Shadow keywords need both a positive size and a positive opacity; then exactly one of
        // the outline-only or filled variants is enabled.
        if (dropShadowSize > 0 && dropShadowOpacity > 0) {
            myMat.SetKeyword("LE_DROPSHADOW", !dropShadowFilled);
            myMat.SetKeyword("LE_DROPSHADOW_FILLED", dropShadowFilled);
        } else {
            myMat.SetKeyword("LE_DROPSHADOW", false);
            myMat.SetKeyword("LE_DROPSHADOW_FILLED", false);
        }
        

        
    }

    protected void OnEnable() {
        // Drops the previous material and cached image so Refresh recreates the material and looks
        // up the MarginImage again.
        if (myMat) Destroy(myMat);
        myMat = null;
        myMarginImg = null;
        Refresh();
    }

    [SerializeField] protected float boilStrength, boilTightness;
    public float BoilStrength {
        get => boilStrength;
        set {
            boilStrength = value;
            Refresh();
        }
    }

    public float BoilTightness {
        get => boilTightness;
        set {
            boilTightness = value;
            Refresh();
        }
    }

    public float boilTime;

    protected void Update() {
        // Skips the time upload while boiling is off; nothing in this class advances boilTime.
        if (boilStrength == 0) return;

        myMat.SetFloat("BoilTime", boilTime);
    }

}// Outer oval base ends
