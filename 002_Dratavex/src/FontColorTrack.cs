/*
 * Track for text colour clips, mixed by FontColorMixerBehaviour with no binding type.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

[TrackColor(0.6156863f, 0.512994f, 0.8301887f)]
[TrackClipType(typeof(FontColorClip))]
public class FontColorTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<FontColorMixerBehaviour>.Create (graph, inputCount);
    }
}
