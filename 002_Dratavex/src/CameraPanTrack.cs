using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

#if UNITY_EDITOR
using UnityEditor;
#endif

[TrackColor(0.8207547f, 0.4916785f, 0.5975559f)]
[TrackClipType(typeof(CameraPanClip))]
public class CameraPanTrack : TrackAsset
{
    public override Playable CreateTrackMixer(UnityEngine.Playables.PlayableGraph graph, GameObject go, int inputCount)
    {
        GetDurationOfClips();
        return ScriptPlayable<CameraPanMixerBehaviour>.Create(graph, inputCount);
    }

    private void GetDurationOfClips()
    {
        foreach (TimelineClip tc in base.GetClips())
        {
            CameraPanClip clip = tc.asset as CameraPanClip;
            if (clip)
            {
                clip.template.startTime = tc.start;
                clip.template.endTime = tc.end;
                clip.template.duration = (tc.end - tc.start);
            }
        }
    }
}
