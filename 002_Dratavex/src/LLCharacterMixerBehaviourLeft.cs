/*
 * Left-side character mixer; it reports slot index 0 to the controller.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class LLCharacterMixerBehaviourLeft : LLCharacterMixerBehaviour<LLCharacterBehaviourLeft>
{
    public override int GetTrackSideIndex()
    {
        return 0;
    }
}
