/*
 * Plays a one-shot ripple outline on a flashback label. PlayRipple moves this outline onto the
 * label's anchored position, restarts a one-third-second tween and activates the object. Each
 * Update then grows the rounded rectangle and thins its stroke along eased curves until the tween
 * ends, when the object deactivates itself.
 */
using UnityEngine;

public class FlashbackLabelRipple : MonoBehaviour
{
    private RectTransform outlineRectTransform;
    private RoundRectAuto outlineRoundRect;

    private const float startW          = 1244.0f;
    private const float startH          = 164.0f;
    private const float endH            = 307.0f;
    private const float endExpansion    = 143.0f;               // Note: ideally, endH should == startH + endExpansion
    private const float startStroke     = 20.0f;
    private const float defaultStroke   = 5.0f;

    private SimpleTweenPaused rippleTween = new SimpleTweenPaused(.33333333f);

    // ===============================================================================================

    public void PlayRipple(FlashbackLabel rippleLabel)
    {
        outlineRectTransform    = GetComponent<RectTransform>();
        outlineRoundRect        = GetComponent<RoundRectAuto>();

        outlineRectTransform.anchoredPosition = rippleLabel.GetComponent<RectTransform>().anchoredPosition;

        rippleTween.startIn(0.0f);
        // Applies the zero-progress size and stroke before activation, so the first visible frame
        // starts from them.
        Update();
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (rippleTween.active)
        {
            var frac = rippleTween.getFrac(false);

            var stroke_strength = 4.0f;
            var expand_strength = 4.0f;

            var strokeFrac  = Dratavex.Math.curve(frac, stroke_strength);
            var expandFrac  = Dratavex.Math.curve(frac, expand_strength, true);

            // The stroke falls from 20 at the start to 0 when strokeFrac reaches 1.
            outlineRoundRect.stroke     = startStroke * (1.0f - strokeFrac);
            
            var expansion               = endExpansion * expandFrac;
            // Both sides grow by the same amount, up to 143, so the final size is 1387 by 307.
            outlineRectTransform.sizeDelta = new Vector2(startW + expansion, startH + expansion);
            
            // Using half the height as the radius keeps the short ends fully rounded.
            outlineRoundRect.radius = outlineRectTransform.sizeDelta.y / 2.0f;

            if (!rippleTween.active)
            {
                gameObject.SetActive(false);
            }
        }
    }

    // ===============================================================================================

}
