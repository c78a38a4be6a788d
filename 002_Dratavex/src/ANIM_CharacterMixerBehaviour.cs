/*
 * Mixer for ANIM_CharacterTrack that walks every clip input each frame, reading its weight and
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using TMPro;
using Spine.Unity;

public class ANIM_CharacterMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount();

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            // The cast holds because the track accepts only ANIM_CharacterClip, whose playables
            // are of this type.
            ScriptPlayable<ANIM_CharacterBehaviour> inputPlayable = (ScriptPlayable<ANIM_CharacterBehaviour>)playable.GetInput(i);
            ANIM_CharacterBehaviour input = inputPlayable.GetBehaviour();
        }
    }
}
