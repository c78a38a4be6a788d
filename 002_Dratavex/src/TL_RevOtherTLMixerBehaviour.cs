using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Mixer for TL_RevOtherTLTrack, with one input for each clip on the track.
/// </summary>
public class TL_RevOtherTLMixerBehaviour : PlayableBehaviour
{
    // NOTE: This function is called at runtime and edit time.  Keep that in mind when setting the values of properties.
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount();

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<TL_RevOtherTLBehaviour> inputPlayable = (ScriptPlayable<TL_RevOtherTLBehaviour>)playable.GetInput(i);
            TL_RevOtherTLBehaviour input = inputPlayable.GetBehaviour();
        }
    }
}
