/*
 * Timeline track bound to an AudioSource that holds AudioOneShotsClip clips and mixes them with
 * AudioOneShotsMixerBehaviour.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[TrackClipType(typeof(AudioOneShotsClip))]
[TrackBindingType(typeof(AudioSource))]
[TrackColor(0f, 0.5566038f, 0.326382f)]
public class AudioOneShotsTrack : TrackAsset
{

    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<AudioOneShotsMixerBehaviour>.Create(graph, inputCount);
    }
}
