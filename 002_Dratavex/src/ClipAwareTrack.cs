/*
 * Base track for clip-aware clips: when its mixer is built it writes each clip's start, end and
 * duration into that clip's template and then creates the mixer type the subclass names.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public abstract class ClipAwareTrack<TMixerBehaviour, TBehaviour, TClip> : TrackAsset
    where TMixerBehaviour : ClipAwareMixerBehaviour, new()
    where TBehaviour : ClipAwareBehaviour, new()
    where TClip : ClipAwareClip<TBehaviour>, new()
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // Runs on every mixer build, so moved or resized clips give their behaviours fresh timing
        // once the graph is rebuilt.
        GetDurationOfClips();
        return ScriptPlayable<TMixerBehaviour>.Create(graph, inputCount);
    }

    void GetDurationOfClips()
    {
        foreach (var clip in GetClips())
        {
            var breadBehaviorClip = clip.asset as TClip;
            // Clips of another asset type are skipped.
            if (breadBehaviorClip)
            {
                breadBehaviorClip.template.startTime = clip.start;
                breadBehaviorClip.template.endTime = clip.end;
                breadBehaviorClip.template.duration = clip.end - clip.start;
            }
        }
    }
}
