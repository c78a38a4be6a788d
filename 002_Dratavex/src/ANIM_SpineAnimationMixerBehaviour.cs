/*
 * Starts each clip's Spine animation once, on the frame its input weight turns non-zero, and
 * re-arms it when the weight drops back to zero.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ANIM_SpineAnimationMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount();

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<ANIM_SpineAnimationBehaviour> inputPlayable = (ScriptPlayable<ANIM_SpineAnimationBehaviour>)playable.GetInput(i);
            ANIM_SpineAnimationBehaviour input = inputPlayable.GetBehaviour();

            // Example: weights 0, 1, 1, 0, 1 call PlayAnim on the second and fifth frames only; a
            // clip that stays active is never restarted.
            if (inputWeight == 0 && input.played)
            {
                input.played = false;
            }
            else if (inputWeight != 0 && input.played == false)
            {
                input.played = true;
                input.AnimTarget.PlayAnim(input.animName, input.loop, input.trackID);
            }
        }
    }
}
