/*
 * Shows the message of the clip under the playhead through DebugTextVisualiser, sending text only
 * when the chosen clip changes.
 */
using UnityEngine;
using UnityEngine.Playables;

public class DebugTextMixerBehaviour : ClipAwareMixerBehaviourLerper<DebugTextBehaviour>
{
    DebugTextBehaviour lastBehaviour = null;
    protected override bool shouldRoundTime()
    {
        return false;
    }

    public override void LerpClip(DebugTextBehaviour insideBehaviour, float frac, object playerData)
    {
        // Fractions of 0 and 1 mean the lerper held a clip before its start or after its end, so
        // the text is cleared outside clips.
        if(frac <= 0 || frac >= 1)
        {
            insideBehaviour = null;
        }

        // lastBehaviour keeps UpdateText from being called on every frame with the same clip.
        if(insideBehaviour != lastBehaviour)
        {
            DebugTextVisualiser.UpdateText(insideBehaviour == null ? "" : insideBehaviour.message);
            lastBehaviour = insideBehaviour;
        }
    }
}
