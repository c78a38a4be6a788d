/*
 * Starts another timeline when a clip begins. Each frame, any input whose weight rises above zero
 * while not yet played calls Play on its director once. A zero weight clears played, so the
 * director plays again each time its clip is re-entered.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TL_PlayOtherTLMixerBehaviour : PlayableBehaviour {

    public override void ProcessFrame(Playable playable, FrameData info, object playerData) {

        int inputCount = playable.GetInputCount();
        for (int i = 0; i < inputCount; i++) {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<TL_PlayOtherTLBehaviour> inputPlayable = (ScriptPlayable<TL_PlayOtherTLBehaviour>)playable.GetInput(i);
            TL_PlayOtherTLBehaviour input = inputPlayable.GetBehaviour();

            if (inputWeight > 0f && !input.played) {
                input.PlayableDirector.Play();
                input.played = true;
            }
            else if (inputWeight == 0f && input.played) {
                input.played = false;
            }

        }

    }
}
