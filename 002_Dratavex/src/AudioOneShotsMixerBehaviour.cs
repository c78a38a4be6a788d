/*
 * Plays each clip's sound once on the bound AudioSource as its weight turns non-zero. When the
 * weight returns to zero, the flag is re-armed so the clip can fire again.
 */
using UnityEngine;
using UnityEngine.Playables;

public class AudioOneShotsMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        AudioSource audioSource = playerData as AudioSource;
        // With no AudioSource bound, the frame does nothing.
        if (!audioSource)
        {
           
            return;
        }
        int inputCount = playable.GetInputCount();
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<AudioOneShotsBehaviour> inputPlayable = (ScriptPlayable<AudioOneShotsBehaviour>)playable.GetInput(i);
            AudioOneShotsBehaviour input = inputPlayable.GetBehaviour();

            if (inputWeight == 0 && input.played)
            {
                input.played = false;
            }
            // There is no Application.isPlaying check here, so the sound also fires whenever the
            // graph evaluates outside play mode.
            if (inputWeight != 0 && !input.played)
            {
                input.played = true;
                audioSource.PlayOneShot(input.clip, input.volume);
            }
        }
    }
}
