/*
 * Tweens the target's x and y scale together between startScale and endScale with the base class's
 * easing, fixing z at 1.
 */
using UnityEngine;

public class SimpleTweenScale : SimpleTweenTransform
{
    public float startScale, endScale;

    void Update()
    {
        if (Pausable && Mgr_PlayState.IsPaused())
        {
            return;
        }
        if (tween == null)
            return;
        if (tween.Tweening)
        {
            // Interpolate transforms
            float t = tween.getFrac();
            float currentScale = EasingMethod(startScale, endScale, t);
            target.transform.localScale = new Vector3(currentScale, currentScale, 1);

            AutoActivate();
        }
        if (tween.Finished)
        {
            // Disabling stops Update until Run enables the component again.
            this.enabled = false;
        }
    }

    public override void Reverse()
    {
        float newEnd = startScale;
        float newStart = endScale;
        startScale = newStart;
        endScale = newEnd;
    }
}
