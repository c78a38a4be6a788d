using UnityEngine;

public class Helper_ScreenSizedWorldCamera : MonoBehaviour
{

    public bool ApplyScreenFill;
    public float edgeBufferPercent = 0.1f;
    public Camera mainCam;
    public Transform bg;

    private Canvas canv;
    private Camera cam;

    private float canvasHeight;
    private float canvasWidth;

    void Start()
    {
        if (ApplyScreenFill)
            MatchImgToScreen();
    }

    /// <summary>
    /// Sizes this RectTransform to cover the ortho camera view plus a buffer on every side, keeping
    /// the BG panel's aspect ratio.
    /// </summary>
    void MatchImgToScreen() {
        RectTransform rt = GetComponent<RectTransform>();

        float screenRatio = mainCam.aspect;
        float screenHeight = mainCam.orthographicSize * 2.0f;
        float screenWidth = screenHeight * screenRatio;

        if (bg == null) {
            bg = rt.Find("BG");
        }

        // Expects a "Panel" child with an AspectRatioFitter under bg; without it this throws.
        Transform imgTrans = bg.Find("Panel");
        UnityEngine.UI.AspectRatioFitter arf = imgTrans.GetComponent<UnityEngine.UI.AspectRatioFitter>();
        float imageRatio = arf.aspectRatio;

        // Here's the thing: we want to be able to fill the screen with the background depending on ratio.
        if (screenRatio <= imageRatio) {
            Debug.Log("image is skinnier than screen");
            // skinny images need to be wider
            canvasHeight = screenHeight * (1.0f + (edgeBufferPercent*2));
            canvasWidth = canvasHeight * imageRatio;
        } else {
            Debug.Log("image is squatter than screen");
            // squat images need to be taller
            canvasWidth = screenWidth * (1.0f + (edgeBufferPercent*2));
            canvasHeight = canvasWidth / imageRatio;
        }

        rt.sizeDelta = new Vector2(canvasWidth, canvasHeight);
    }
}
