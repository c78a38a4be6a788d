/*
 * Eases focus distance and blur strength from a clip's from-values to its to-values using
 * SmoothStep. It publishes the results in static fields for other code to read.
 */
using UnityEngine;

public class RackFocusMixerBehaviour : ClipAwareMixerBehaviourLerper<RackFocusBehaviour>
{
    public static float distVal;
    public static float multVal;

    protected override bool shouldRoundTime()
    {
        return true;
    }

    public override void LerpClip(RackFocusBehaviour insideBehaviour, float frac, object playerData)
    {
        if (insideBehaviour == null) return;

        // For example, going from 1 to 3 gives 2 at frac 0.5, and because SmoothStep eases both
        // ends, frac 0.25 gives 1.3125 rather than 1.5.
        distVal = Mathf.SmoothStep(insideBehaviour.focusDistanceFrom, insideBehaviour.focusDistanceTo, frac);
        multVal = Mathf.SmoothStep(insideBehaviour.blurStrengthFrom, insideBehaviour.blurStrengthTo, frac);
    }
}
