/*
 * Timeline track bound to an AudioCtrl that holds AudioCtrlClip clips and mixes them with
 * AudioCtrlMixerBehaviour.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[TrackClipType(typeof(AudioCtrlClip))]
[TrackBindingType(typeof(AudioCtrl))]
[TrackColor(0.4198113f, 0.7099056f, 1)]
public class AudioCtrlTrack : TrackAsset
{

    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<AudioCtrlMixerBehaviour>.Create(graph, inputCount);
    }
}
