/*
 * Reports social media progress from clips. When a clip first gains weight, the mixer marks it
 * played and calls Mgr_Progression.ReachSocialmediaPoint with its line ID. When the weight returns
 * to zero, it clears the flag so the next entry reports again.
 */
using UnityEngine;
using UnityEngine.Playables;

public class SocialMediaMessageMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        var inputCount = playable.GetInputCount();

        for (var i = 0; i < inputCount; i++)
        {
            var inputWeight = playable.GetInputWeight(i);
            var inputPlayable = (ScriptPlayable<SocialMediaMessageBehaviour>) playable.GetInput(i);
            var input = inputPlayable.GetBehaviour();

            // Only the rising edge reports; while the weight stays above zero, the played flag
            // blocks a repeat call on every frame.
            if (inputWeight > 0f && !input.played)
            {
                Debug.Log("hey....");
                input.played = true;
                Mgr_Progression.ReachSocialmediaPoint(input.LineID, true);
            }
            else if (inputWeight <= 0f && input.played)
            {
                Debug.Log("brrr");
                input.played = false;
            }
        }
    }
}
