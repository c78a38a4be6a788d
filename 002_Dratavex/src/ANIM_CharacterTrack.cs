/*
 * Timeline track that accepts only ANIM_CharacterClip clips and mixes them through one
 * ANIM_CharacterMixerBehaviour with an input per clip.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using TMPro;
using UnityEngine.UI;

[TrackColor(0.6342102f, 0.5580277f, 0.8962264f)]
[TrackClipType(typeof(ANIM_CharacterClip))]
public class ANIM_CharacterTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<ANIM_CharacterMixerBehaviour>.Create(graph, inputCount);
    }
}
