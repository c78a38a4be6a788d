/*
 * Track for shot-switch clips; before building its mixer it copies each clip's display name into
 * that clip's template as shotId, so the mixer can report which shot began.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.4017421f, 0.2586505f, 0.7647059f)]
[TrackClipType(typeof(CAM_ShotSwitchClip))]
public class CAM_ShotSwitchTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        foreach(TimelineClip clip in GetClips())
        {
            CAM_ShotSwitchClip castClip = clip.asset as CAM_ShotSwitchClip;
            castClip.template.shotId = clip.displayName;
        }

        return ScriptPlayable<CAM_ShotSwitchMixerBehaviour>.Create(graph, inputCount);
    }
}
