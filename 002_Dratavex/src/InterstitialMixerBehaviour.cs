/*
 * Mixer for interstitial tracks: each frame it walks every input and fetches that input's weight
 * and InterstitialBehaviour.
 */
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class InterstitialMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        var inputCount = playable.GetInputCount();

        for (var i = 0; i < inputCount; i++)
        {
            var inputWeight = playable.GetInputWeight(i);
            // The cast holds because InterstitialTrack accepts only InterstitialClip, whose
            // playables carry InterstitialBehaviour.
            var inputPlayable = (ScriptPlayable<InterstitialBehaviour>) playable.GetInput(i);
            var input = inputPlayable.GetBehaviour();

        }
    }
}
