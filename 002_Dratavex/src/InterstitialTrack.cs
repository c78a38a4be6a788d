/*
 * Defines the Timeline track that accepts InterstitialClip clips and creates an
 * InterstitialMixerBehaviour with one input per clip.
 */
using UnityEngine.Timeline;
using UnityEngine.Playables;
using UnityEngine;
using UnityEngine.Events;

[TrackColor(0.4308473f, 0.8867924f, 0.4876594f)]
[TrackClipType(typeof(InterstitialClip))]
public class InterstitialTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<InterstitialMixerBehaviour>.Create (graph, inputCount);
    }

    public void FindLinks(Ink_StateTrack inkTrack)
    {
    }
}
