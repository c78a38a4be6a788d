/*
 * Sets this object's opacity every frame, in edit mode too, from a noise value stepped twelve
 * times a second and mapped between the low and high alpha.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlphaFlicker : MonoBehaviour
{
    [Range(0, 1)]
    public float flickerLowAlpha = 0.75f;
    [Range(0, 1)]
    public float flickerHighAlpha = 1;
    [Range(0, 2)]
    public float flickerSpeed = 1;

    SpriteRenderer mySpriteRenderer;
    QuickGradientBase myQuickGradient;

    private void Update ()
    {
        float flickerValue = Dratavex.Math.slowNoise(Mathf.Floor(GameTime.time * 12) * flickerSpeed) * 0.5f + 0.5f;
        flickerValue = 1 - Mathf.Pow(flickerValue, 0.5f);
        // A shaped value of 0 gives flickerLowAlpha and 1 gives flickerHighAlpha.
        flickerValue = flickerLowAlpha + (flickerHighAlpha - flickerLowAlpha) * flickerValue;

        // The lookup runs only while both references are empty, so once either is found it is not
        // repeated.
        if (!mySpriteRenderer && !myQuickGradient)
        {
            mySpriteRenderer = GetComponent<SpriteRenderer>();
            myQuickGradient = GetComponent<QuickGradientBase>();
        }

        if (myQuickGradient)
            myQuickGradient.Opacity = flickerValue;
        else if (mySpriteRenderer)
            mySpriteRenderer.color = new Color(1, 1, 1, flickerValue);
	}
}
