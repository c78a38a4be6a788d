/*
 * Defines the Timeline track for social media message clips, creating a
 * SocialMediaMessageMixerBehaviour with one input per clip.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;


[TrackColor(0.8412977f, 0.6145959f, 0.9811321f)]
[TrackClipType(typeof(SocialMediaMessageClip))]
public class SocialMediaMessageTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<SocialMediaMessageMixerBehaviour>.Create(graph, inputCount);
    }
}
