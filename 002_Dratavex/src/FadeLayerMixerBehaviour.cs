/*
 * Sets the bound layer's opacity from the chosen fade clip's progress, with time snapped to 1/24
 * steps.
 */
using UnityEngine;
using UnityEngine.Playables;

public class FadeLayerMixerBehaviour : ClipAwareMixerBehaviourLerper<FadeLayerBehaviour>
{
    protected override bool shouldRoundTime()
    {
        return true;
    }

    public override void LerpClip(FadeLayerBehaviour insideBehaviour, float frac, object playerData)
    {
        LayerEffectLayer_Base target = (LayerEffectLayer_Base)playerData;
        // Fade in uses the fraction as opacity and fade out uses one minus it, so after a fade-out
        // ends the layer stays at 0 and before a first fade-in it sits at 0.
        target.opacity = ((insideBehaviour.kind == FadeLayerBehaviour.FadeLayerDirection.FadeIn) ? frac : (1 - frac));
    }
}
