/*
 * Right-side character mixer; it reports slot index 1.
 */
using UnityEngine;
using UnityEngine.Playables;

public class LLCharacterMixerBehaviourRight : LLCharacterMixerBehaviour<LLCharacterBehaviourRight>
{
    public override int GetTrackSideIndex()
    {
        return 1;
    }
}
