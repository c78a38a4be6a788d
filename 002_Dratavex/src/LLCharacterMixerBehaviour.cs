/*
 * Each frame, picks the first character behaviour whose start–end span contains the playhead. It
 * then passes that character's name and prefab to the active InkMaster's LL controller for this
 * mixer's side slot. When no clip covers the playhead, it passes a null name and a null prefab for
 * that side. Subclasses supply only the side index.
 */
using UnityEngine;
using UnityEngine.Playables;

// mixes characters

public abstract class LLCharacterMixerBehaviour<T> : ClipAwareMixerBehaviour
    where T : LLCharacterBehaviour, new()
{
    // we do this because we're either the left track or the right
    public abstract int GetTrackSideIndex();

    protected override bool shouldRoundTime()
    {
        return false;
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        var playHead = getPlayheadTime(playable);

        T chosenClip = null;
        foreach (var behaviourInfo in getClipBehavioursList<T>(playable))
        {
            // Both bounds are inclusive, so at a time shared by two adjoining clips the one listed
            // first is chosen.
            if (playHead < behaviourInfo.behaviour.startTime || playHead > behaviourInfo.behaviour.endTime)
            {
                // behavior is not under the playhead
                continue;
            }

            chosenClip = behaviourInfo.behaviour;
            break;
        }


        // A nullable name lets the controller tell "no clip under the playhead" apart from every
        // real enum value.
        System.Nullable<LLCharacterBehaviour.LLCharacterNames> name = null;
        GameObject prefab = null;
        
        if (chosenClip != null)
        {
            name = (LLCharacterBehaviour.LLCharacterNames?) chosenClip.characterName;
            prefab = chosenClip.characterPrefab;
        }
        
        InkMaster.ActiveInstance.LlController.ReplaceCharacter(GetTrackSideIndex(), name, prefab);
    }
}
