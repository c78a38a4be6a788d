/*
 * Builds a gradient texture one pixel tall by compositing the layers a subclass returns, and sets
 * up a copied material's blending, depth and queue from the Transparent, Maskable and blendType
 * fields. OnEnable runs SetupRenderer and then ApplyChanges. ApplyChanges fetches the texture and
 * rebuilds the material only when a tracked setting differs from its old* copy or a dirty flag is
 * set, then passes Opacity to the renderer on every run. LateUpdate reruns it only when Opacity
 * changes. A static dictionary shared by all instances holds the generated textures, and
 * MakeAllGradientsForNewScene destroys them and regenerates them for the active scene.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

[ExecuteInEditMode]
public abstract class QuickGradientSingleMultiBase2D3DSettings : MonoBehaviour
{
    public bool Transparent, Maskable;
    /// <summary>
    /// The old* fields hold the values last written into the material. oldLayers starts at -1,
    /// which no clamped layer count can equal, so the first ApplyChanges always rebuilds.
    /// </summary>
    private int oldLayers = -1; private bool oldTransparent = true;  bool oldMaskable = true;
    public enum GradBlendMode { Alpha, Add, Subtract, Multiply };
    private GradBlendMode oldBlendType = GradBlendMode.Alpha;
    public GradBlendMode blendType = GradBlendMode.Alpha;

    [Range(0, 1)] public float Opacity = 1; private float oldOpacity = 1;
    Material myMaterial; QuickGradient2D3DRenderer myGradRenderer = null;

    bool textureDirty;

    const int gradRes = 512; // keep a power of 2 please
    /// <summary>
    /// Static, so every gradient component reads and writes the same table. It is created lazily by
    /// whichever of the two static methods runs first.
    /// </summary>
    static Dictionary<QuickGradientLayerStruct[], Texture2D> currentSceneGradients = null;

    /// <summary>
    /// Caps only the layer count used in the change check in ApplyChanges.
    /// </summary>
    const int maxLayers = 8;

    /* DONT FORGET TO CHANGE "maxLayers" IF YOU ADD AN EXTRA LAYER. ALSO EDIT THE SHADERS, need same number of layers there.*/

    Texture2D myTexture = null;

    static Texture2D GenerateTextureFor(QuickGradientSingleMultiBase2D3DSettings curGrad)
    {
        QuickGradientLayer[] currentLayers = curGrad.GetGradientLayers();

        // RGBAHalf with no mipmaps keeps composited values at half precision. Each column is one
        // sample along the gradient.
        Texture2D generatedTexture = new Texture2D(gradRes, 1, TextureFormat.RGBAHalf, false);

        // This takes some optimization, rip
        for (int i = 0; i < gradRes; i++) {
            // i runs from 0 to gradRes-1, so posHere spans 0 to 511/512 and never reaches exactly
            // 1.
            float posHere = i / (float)(gradRes); // position on the gradient, 0-1

            Color pxCol = new Color(0, 0, 0, 0); // color of the pixel

            // Walks from the last layer to the first, so layer 0 is composited last and ends up on
            // top.
            for (int layerIndex = currentLayers.Length - 1; layerIndex >= 0; layerIndex--) {
                //iterate through the layers, starting from the most "outside" and then building "upward"
                QuickGradientLayer curLayer = currentLayers[layerIndex]; // fetch the layer

                //this is the foundational color, derived from the color lerp (between middle and outer), opacity lerp
                //within that ((a-f)/(b-i))^powerCurve
                Color gradVal = Color.Lerp(
                                           curLayer.MiddleColor,
                                           curLayer.OuterColor,
                                           Mathf.Pow(Mathf.Clamp01((posHere - curLayer.MiddleStop)/(curLayer.OuterStop - curLayer.MiddleStop)), curLayer.powerCurve)
                                           );

                // Within each layer, the lerp factor is (posHere - MiddleStop) / (OuterStop -
                // MiddleStop), clamped to 0..1 and raised to powerCurve. With stops 0.2 and 0.6,
                // posHere 0.4 and powerCurve 2, that gives 0.5², or 0.25 of the way to OuterColor.
                Color newCol = new Color(0, 0, 0, 0); //this will be the new color of the pixel in the end if it has layers


                // Un-premultiplies the "over" result by dividing by the combined alpha. It reads
                // newCol.a, so the alpha must be computed before any colour channel. A fully
                // transparent result yields 0 to avoid dividing by zero.
                float renderChannel(float gradC, float pxC) {
                    if (newCol.a != 0) {
                        return ((gradC*gradVal.a) + (pxC * pxCol.a * (1 - gradVal.a))) / (newCol.a);
                    }
                    else {
                        return 0;
                    }
                }

                // Standard "over" alpha. A layer at alpha 0.5 over an opaque pixel gives 0.5 +
                // 1×0.5 = 1. Red (1,0,0) over blue (0,0,1) then comes out as r = 0.5 and b = 0.5.
                newCol.a = gradVal.a + pxCol.a * (1 - gradVal.a);

                newCol.r = renderChannel(gradVal.r, pxCol.r);
                newCol.g = renderChannel(gradVal.g, pxCol.g);
                newCol.b = renderChannel(gradVal.b, pxCol.b);


                pxCol = newCol;
            }

            generatedTexture.SetPixel(i, 0, pxCol);
        }

        // Clamp stops samples at either end from wrapping to the opposite colour. Apply uploads
        // the SetPixel writes to the GPU.
        generatedTexture.wrapMode = TextureWrapMode.Clamp;
        generatedTexture.Apply();

        return generatedTexture;
    }

    /// <summary>
    /// Copies each layer's colours, stops and curve into structs, which become the dictionary key
    /// for this gradient.
    /// </summary>
    static QuickGradientLayerStruct[] MakeKeyFromGrad(QuickGradientSingleMultiBase2D3DSettings curGrad) {
        QuickGradientLayer[] currentLayers = curGrad.GetGradientLayers();

        QuickGradientLayerStruct[] keyOut = new QuickGradientLayerStruct[currentLayers.Length];

        for (int i = 0; i < currentLayers.Length; i++) {
            QuickGradientLayer qGL = currentLayers[i];
            keyOut[i] = new QuickGradientLayerStruct(qGL.MiddleColor, qGL.OuterColor, qGL.MiddleStop, qGL.OuterStop, qGL.powerCurve);
        }

        return keyOut;
    }

    public static void MakeAllGradientsForNewScene(System.Action then) {
        if (currentSceneGradients == null) {
            currentSceneGradients = new Dictionary<QuickGradientLayerStruct[], Texture2D>();
        }

        //throw old versions away
        foreach (KeyValuePair<QuickGradientLayerStruct[], Texture2D> item in currentSceneGradients) {
            // Releases the GPU textures before the table is cleared. Without this, clearing would
            // only drop the references.
            Destroy(item.Value);
        }

        currentSceneGradients.Clear();

        // The qualifier accepts every object in the active scene. The action filters for this
        // component and generates its texture.
        SpriteCrawlUtil.CrawlScene((GameObject potentialGO) => { return true; }, (GameObject gradHaverGO) => {
            QuickGradientSingleMultiBase2D3DSettings gradHaverGrad = gradHaverGO.GetComponent<QuickGradientSingleMultiBase2D3DSettings>();

            if (gradHaverGrad) {//add the texture
                FetchCachedTexture(gradHaverGrad);
            }
        });


        // Runs synchronously after the whole crawl, so the callback sees a table that is already
        // filled.
        then();
    }

    private static Texture2D FetchCachedTexture(QuickGradientSingleMultiBase2D3DSettings curGrad) {
        if (currentSceneGradients == null) {
            currentSceneGradients = new Dictionary<QuickGradientLayerStruct[], Texture2D>();
        }

        QuickGradientLayerStruct[] key = MakeKeyFromGrad(curGrad);

        if (!currentSceneGradients.ContainsKey(key)) {
            currentSceneGradients.Add(key, GenerateTextureFor(curGrad));
        }

        // Covers an entry whose texture was destroyed, because a destroyed Unity object compares
        // equal to null.
        if (currentSceneGradients[key] == null) {
            currentSceneGradients[key] = GenerateTextureFor(curGrad);
        }

        return currentSceneGradients[key];
    }

    void verboselog(string msg) {
    }

    public abstract QuickGradientLayer[] GetGradientLayers();

    protected abstract void SetupRenderer();

    /// <summary>
    /// Adds a QuickGradient3DRenderer only when no QuickGradient2D3DRenderer is present, so calling
    /// it again does not stack components.
    /// </summary>
    protected void SetupRendererWithMode(bool radial) {
        if (GetComponent<QuickGradient2D3DRenderer>() == null) {
            QuickGradient3DRenderer gradRender = gameObject.AddComponent<QuickGradient3DRenderer>();
            gradRender.radial = radial;
        }
    }

    void FullSetup() {
        SetupRenderer();
        ApplyChanges();
    }

    protected abstract bool uiMode();

    void OnEnable() {
        verboselog("hello from onenable");
        oldOpacity = Opacity;
        // Clearing the texture forces ApplyChanges to fetch it again and set textureDirty, which
        // guarantees a material rebuild on every enable.
        myTexture = null;
        FullSetup();
    }

    void LateUpdate() {
        if (myTexture == null) {
            verboselog("LATEUPDATE TEXTURE GONE.");
        }

        // Only an Opacity change triggers ApplyChanges here. Changes to the other fields take
        // effect the next time ApplyChanges runs, either on enable or after an opacity change.
        if (Opacity != oldOpacity) {
            ApplyChanges();
            oldOpacity = Opacity;
        }
    }

    private void EnableOrDisableKeyword(Material mat, string key, bool enabled) {
        if (enabled) {
            mat.EnableKeyword(key);
        }
        else {
            mat.DisableKeyword(key);
        }
    }

    void ApplyChanges()
    {
        QuickGradientLayer[] layers = GetGradientLayers();

        if (myMaterial == null) {
            myMaterial = Resources.Load("Materials/QuickGradientRadial/Unlit_QuickGradMultiRadial") as Material;
        }

        if (myGradRenderer == null) {
            myGradRenderer = GetComponent<QuickGradient2D3DRenderer>();
        }
        

        if (myTexture == null) {
            myTexture = FetchCachedTexture(this);
            textureDirty = true;
        }

        // A renderer with Opacity at 0 or below is switched off rather than drawn invisibly.
        myGradRenderer.setEnabledness(Opacity > 0);

        //keep track of if the "main" gradient onlys are uptodate b/f we editor flush them
        int clampedLayerLength = layers.Length;
        if (layers.Length > maxLayers) {
            Debug.LogError("Only " + maxLayers + " layers are supported for now, ask Morgan for more!");
            clampedLayerLength = maxLayers;
        }
        if (Transparent != oldTransparent || Maskable != oldMaskable || clampedLayerLength != oldLayers || blendType != oldBlendType || myGradRenderer.OverrideDirty() || textureDirty) {
            // Works on a copy, so the template loaded from Resources stays unchanged for other
            // instances.
            Material modifiedMaterial = new Material(myMaterial);

            bool writeZ;
            int zTest;
            string RenderType;
            RenderQueue renderQueue;

            BlendMode srcBlend, dstBlend;
            BlendOp blendOp;

            bool postInvertMultMode, fullInvertMode;

            if (Transparent) {
                writeZ = false;
                renderQueue = RenderQueue.Transparent;
                RenderType = "Transparent";
                switch (blendType) {
                    case GradBlendMode.Alpha:
                        srcBlend = BlendMode.SrcAlpha; dstBlend = BlendMode.OneMinusSrcAlpha; blendOp = BlendOp.Add; fullInvertMode = false; postInvertMultMode = false;
                        break;
                    case GradBlendMode.Add:
                        srcBlend = BlendMode.SrcAlpha; dstBlend = BlendMode.One; blendOp = BlendOp.Add; fullInvertMode = false; postInvertMultMode = false;
                        break;
                    case GradBlendMode.Subtract:
                        // ReverseSubtract computes destination minus source×alpha, which darkens
                        // what lies behind. The shader also gets the "invert" keyword.
                        srcBlend = BlendMode.SrcAlpha; dstBlend = BlendMode.One; blendOp = BlendOp.ReverseSubtract; fullInvertMode = true; postInvertMultMode = false;
                        break;
                    default:
                        // This is the Multiply case: DstColor×source plus nothing, so the result
                        // is source times destination. The shader also gets the "postInvMult"
                        // keyword.
                        srcBlend = BlendMode.DstColor; dstBlend = BlendMode.Zero; blendOp = BlendOp.Add; fullInvertMode = false; postInvertMultMode = true;
                        break;

                }
            }
            else {
                writeZ = true;
                // Opaque gradients write depth and overwrite the colour behind them. Maskable
                // moves them into the transparent queue while keeping that opaque blending.
                renderQueue = Maskable ? RenderQueue.Transparent : RenderQueue.Geometry;
                RenderType = "Opaque";
                srcBlend = BlendMode.One; dstBlend = BlendMode.Zero; blendOp = BlendOp.Add; fullInvertMode = false; postInvertMultMode = false;
            }


            if (uiMode()) {
                // In UI mode the depth test is disabled so the gradient draws regardless of depth.
                // Otherwise nearer-or-equal depth wins.
                zTest = (int)UnityEngine.Rendering.CompareFunction.Disabled;
            }
            else {
                zTest = (int)UnityEngine.Rendering.CompareFunction.LessEqual;
            }




            modifiedMaterial.SetInt("_ZWrite", writeZ ? 1 : 0);

            modifiedMaterial.SetInt("_ZTest", zTest);
            modifiedMaterial.renderQueue = (int)renderQueue;

            modifiedMaterial.SetOverrideTag("RenderType", RenderType);


            modifiedMaterial.SetInt("_SrcBlend", (int)srcBlend);
            modifiedMaterial.SetInt("_DstBlend", (int)dstBlend);
            modifiedMaterial.SetInt("_BlendOp", (int)blendOp);






            EnableOrDisableKeyword(modifiedMaterial, "invert", fullInvertMode);
            EnableOrDisableKeyword(modifiedMaterial, "postInvMult", postInvertMultMode);

            modifiedMaterial.EnableKeyword("_TEX_ON");
            modifiedMaterial.mainTexture = myTexture;

            if (myGradRenderer == null) {
                verboselog("NO GRADRENDERER");
            }

            myGradRenderer.CustomizeMaterial(modifiedMaterial);
            myGradRenderer.SetRendererMaterial(modifiedMaterial);


            // Recorded only after a rebuild, so an unchanged setting skips the material work on
            // later calls.
            oldTransparent = Transparent; oldMaskable = Maskable; oldLayers = clampedLayerLength; oldBlendType = blendType;
        }

        // This runs on every call, so an opacity-only change goes through the renderer's property
        // calls without a new material.
        myGradRenderer.VPB_SetFloat("_Opacity", Opacity);

        myGradRenderer.CommitVirtualPropBlock();
    }
}
