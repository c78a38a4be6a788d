using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

#if UNITY_EDITOR
using UnityEditor;
#endif

[TrackColor(0.492613f, 0.5647059f, 0.7735849f)]
[TrackClipType(typeof(CameraZoomClip))]
public class CameraZoomTrack : TrackAsset
{
    public override Playable CreateTrackMixer(UnityEngine.Playables.PlayableGraph graph, GameObject go, int inputCount)
    {
        GetDurationOfClips();
        return ScriptPlayable<CameraZoomMixerBehaviour>.Create(graph, inputCount);
    }

    private void GetDurationOfClips()
    {
        foreach (TimelineClip tc in base.GetClips())
        {
            CameraZoomClip clip = tc.asset as CameraZoomClip;
            if (clip)
            {
                clip.template.startTime = tc.start;
                clip.template.endTime = tc.end;
                clip.template.duration = (tc.end - tc.start);
            }
        }
    }
}
