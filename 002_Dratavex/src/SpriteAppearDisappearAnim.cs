/*
 * Slides a sprite or UI image into place while fading it in, and later slides it out while fading
 * it out, optionally destroying it. Start resolves the renderer or Image, replaces missing curves
 * and caches the RectTransform before calling Appear. Appear and Disappear only record start and
 * end positions, alphas and a start time. FixedUpdate then interpolates between them each physics
 * step until the curve reaches 1. useAnchoredPosition chooses whether positions are anchored UI
 * positions or local transform positions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Dratavex;

public class SpriteAppearDisappearAnim : MonoBehaviour
{
    [Header("Appearing")]
    public AnimationCurve appearCurve;
    public float appearTime = 1;
    /// <summary>
    /// Local position.
    /// </summary>
    public float appearMagnitude = 1;
    /// <summary>
    /// The object starts offset opposite to this direction and travels along it to its resting
    /// position.
    /// </summary>
    public Dratavex.Direction appearDirection;
    public bool fadeAlphaIn = true;

    [Header("Disappearing")]
    public AnimationCurve disappearCurve;
    public float disappearTime = 1;
    /// <summary>
    /// Distance moved from the current position along disappearDirection.
    /// </summary>
    public float disappearMagnitude = 1;
    public Dratavex.Direction disappearDirection;
    public bool fadeAlphaOut = true;

    [Header("Scene References")]
    public SpriteRenderer spriteRenderer;
    public Image uiImage;
    public bool useAnchoredPosition;

    #region Actual Logic
    bool isAppearing;
    bool isDisappearing;

    float animStartTime;

    Vector3 startPos;
    Vector3 endPos;
	
    float startAlpha;
    float endAlpha;

    bool destroyOnFinish;
	
	RectTransform rectTransform;

    /// <summary>
    /// MUST BE CALLED AFTER ANIM IS READY!
    /// </summary>
    public void Appear() {
        // isDisappearing is not cleared here; FixedUpdate tests isAppearing first, so appearing
        // takes priority.
        isAppearing = true;
        animStartTime = GameTime.time;

        if (useAnchoredPosition) {
            endPos = rectTransform.anchoredPosition;
        } else {
            // The current position is the resting point and the start is offset from it. For
            // example, Up with magnitude 1 from (0,0,0) starts at (0,-1,0) and rises to the
            // origin.
            endPos = transform.localPosition;
        }

        // Alpha always runs from 0 to 1, so with fadeAlphaIn set the image is invisible on the
        // first step.
        startAlpha = 0.0f;
        endAlpha = 1.0f;

        switch (appearDirection) {
            case Direction.Up:
                startPos = endPos + appearMagnitude * Vector3.down;

                break;
            case Direction.Down:
                startPos = endPos + appearMagnitude * Vector3.up;

                break;
            case Direction.Left:
                startPos = endPos + appearMagnitude * Vector3.right;

                break;
            case Direction.Right:
                startPos = endPos + appearMagnitude * Vector3.left;

                break;
        }
    }

    /// <summary>
    /// MUST BE CALLED AFTER ANIM IS READY! Used this to destroy the object on finish
    /// </summary>
    public void Disappear(bool destroyAfter = true) {
        isAppearing = false;
        isDisappearing = true;
        destroyOnFinish = destroyAfter;
        animStartTime = GameTime.time;

        if (useAnchoredPosition) {
            // Starts from wherever the object is now, even partway through appearing.
            startPos = rectTransform.anchoredPosition;
        } else {
            startPos = transform.localPosition;
        }

        // Alpha is read live so fading out from partial opacity has no jump; if neither reference
        // is set, the previous startAlpha is kept.
        if (spriteRenderer != null) {
            startAlpha = spriteRenderer.color.a;
        } else if (uiImage != null) {
            startAlpha = uiImage.color.a;
        }

        endAlpha = 0.0f;

        switch (disappearDirection) {
            case Direction.Up:
                endPos = startPos + disappearMagnitude * Vector3.up;

                break;
            case Direction.Down:
                endPos = startPos + disappearMagnitude * Vector3.down;

                break;
            case Direction.Left:
                endPos = startPos + disappearMagnitude * Vector3.left;

                break;
            case Direction.Right:
                endPos = startPos + disappearMagnitude * Vector3.right;

                break;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        //If no items were found then log error
        if (spriteRenderer == null && uiImage == null) {
            // Falls back to components on this same object when none were assigned.
            spriteRenderer = GetComponent<SpriteRenderer>();
            uiImage = GetComponent<Image>();

            if (spriteRenderer == null && uiImage == null) {
                //No valid item found. Log error
                Debug.LogError("SpriteAppearDisappearAnim component on '" + gameObject.name + "' has no SpriteRendereer or Image!");
                Destroy(this);

                return;
            }
        }

        // A curve with fewer than two keys is constant and cannot describe a transition, so an
        // expo-out curve is substituted.
        if (appearCurve == null || appearCurve.length < 2) {
            appearCurve = Math.GetAnimCurveExpoOut();
        }

        if (disappearCurve == null || disappearCurve.length < 2) {
            disappearCurve = Math.GetAnimCurveExpoOut();
        }

        if (useAnchoredPosition) {
            // Must be cached before Appear, which reads it when useAnchoredPosition is set.
            rectTransform = transform as RectTransform;
        }

        Appear();
    }

    void SetAlpha(float val) {
        Color tmp = spriteRenderer.color;
        tmp.a = val;
        spriteRenderer.color = tmp;
    }

    void SetAlphaUi(float val) {
        Color tmp = uiImage.color;
        tmp.a = val;
        uiImage.color = tmp;
    }

    private void FixedUpdate() {
        if (isAppearing || isDisappearing) {
            AnimationCurve curve;

            if (isAppearing) {
                curve = appearCurve;
            } else {
                curve = disappearCurve;
            }

            // Normalized time: with appearTime 0.5 and 0.25 s elapsed, this is 0.5 before the
            // curve maps it.
            float universalTime = (GameTime.time - animStartTime) / (isAppearing ? appearTime : disappearTime);
            float progress = curve.Evaluate(universalTime);

            // Clamped so an overshooting curve never moves past the end; the animation only
            // completes once the curve evaluates to 1 or more.
            if (progress > 1) {
                progress = 1;
            }

            if (useAnchoredPosition) {
                rectTransform.anchoredPosition = Vector3.Lerp(startPos, endPos, progress);
            } else {
                transform.localPosition = Vector3.Lerp(startPos, endPos, progress);
            }

            if ((isAppearing && fadeAlphaIn) || (isDisappearing && fadeAlphaOut)) {
                // For example, a disappear starting at alpha 0.8 gives 0.8 + 0.5 × (0 − 0.8) = 0.4
                // at progress 0.5.
                float alpha = startAlpha + (progress * (endAlpha - startAlpha));

                // SpriteRenderer wins when both references are present.
                if (spriteRenderer != null) {
                    SetAlpha(alpha);
                } else if (uiImage != null) {
                    SetAlphaUi(alpha);
                }    
            }

            if (progress >= 1) {
                if (isDisappearing && destroyOnFinish) {
                    //Destroy this object on finish
                    Destroy(gameObject);
                } else {
                    // Both flags reset and the object rests at its end position.
                    isAppearing = isDisappearing = false; //Reset
                }
            }
        }
    }
    #endregion
}
