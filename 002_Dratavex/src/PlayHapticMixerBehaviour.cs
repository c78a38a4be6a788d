/*
 * Fires a clip's gamepad feedback through Scr_GamepadManager when the playhead is inside that
 * clip, and only in play mode.
 */
using UnityEngine;

public class PlayHapticMixerBehaviour : ClipAwareMixerBehaviourLerper<PlayHapticBehaviour>
{
    private PlayHapticBehaviour lastClip;

    protected override bool shouldRoundTime()
    {
        return false;
    }

    public override void LerpClip(PlayHapticBehaviour insideBehaviour, float frac, object playerData)
    {
        if (!Application.isPlaying) return;

        if (insideBehaviour == null) return;

        // only fire once per clip
        if (frac > 0f && insideBehaviour != lastClip)
        {
            lastClip = insideBehaviour;
            Scr_GamepadManager.Instance.PlayGamepadFeedback(insideBehaviour.feedback);
        }
    }
}
