/*
 * Defines a Timeline track that accepts INK_KnotsClip clips and mixes them through an
 * INK_KnotsMixerBehaviour created with one input per clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(1f, 0.240566f, 0.9145555f)]
[TrackClipType(typeof(INK_KnotsClip))]
public class INK_KnotsTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<INK_KnotsMixerBehaviour>.Create (graph, inputCount);
    }
}
