using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

#if UNITY_EDITOR
using UnityEditor;
#endif

[TrackColor(0.8529412f, 0.5823529f, 0f)]
[TrackClipType(typeof(CameraShakeClip))]
public class CameraShakeTrack : TrackAsset
{
    public override Playable CreateTrackMixer(UnityEngine.Playables.PlayableGraph graph, GameObject go, int inputCount)
    {
        GetDurationOfClips();
        return ScriptPlayable<CameraShakeMixerBehaviour>.Create(graph, inputCount);
    }

    private void GetDurationOfClips()
    {
        foreach (TimelineClip tc in base.GetClips())
        {
            CameraShakeClip clip = tc.asset as CameraShakeClip;
            if (clip)
            {
                clip.template.startTime = tc.start;
                clip.template.endTime = tc.end;
                clip.template.duration = (tc.end - tc.start);
            }
        }
    }
}
