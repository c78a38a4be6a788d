/*
 * Blends the brightness of the bound LensFlare between each clip's GoalBrightness and the
 * brightness it had when the mixer first ran, weighted by the clip weights.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;

public class FlareBrightnessFadeMixerBehaviour : PlayableBehaviour
{
    private float defaultLevel;
    private bool m_FirstFrameHappened;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        float finalMixedBright = 0f;
        LensFlare trackBinding = playerData as LensFlare;

        // With no bound flare nothing is written, and the default level is not captured yet.
        if (!trackBinding)
        {
            return;
        }

        int inputCount = playable.GetInputCount();
        
        float totalWeight = 0f;
        float greatestWeight = 0f;
        int contributingInputs = 0;

        for (int i = 0; i < inputCount; i++)
        {
            if (!m_FirstFrameHappened)
            {
                // Captured once, on the first frame with a flare and at least one input, and used
                // as the level weight falls back to.
                defaultLevel = trackBinding.brightness;
                m_FirstFrameHappened = true;
            }
            
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<FlareBrightnessFadeBehaviour> inputPlayable = (ScriptPlayable<FlareBrightnessFadeBehaviour>)playable.GetInput(i);
            FlareBrightnessFadeBehaviour input = inputPlayable.GetBehaviour ();
            
            finalMixedBright += input.GoalBrightness * inputWeight;
            totalWeight += inputWeight;
            
            if (inputWeight > greatestWeight)
            {
                greatestWeight = inputWeight;
            }
            
            if (!Mathf.Approximately (inputWeight, 0f))
            {
                contributingInputs++;
            }
        }
        
        // The weight not covered by clips goes to the default: default 2, one clip with goal 5 at
        // weight 0.4 gives 5 × 0.4 + 2 × 0.6 = 3.2.
        trackBinding.brightness = finalMixedBright + defaultLevel * (1f - totalWeight);
    }
}
