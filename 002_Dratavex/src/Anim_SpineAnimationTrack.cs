/*
 * Timeline track for spine animation clips bound to a GameObject. Building its mixer first runs a
 * shot-track lookup on the owner's timeline, then creates the mixer playable.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[TrackClipType(typeof(ANIM_SpineAnimationClip))]
[TrackBindingType(typeof(GameObject))]
[TrackColor(0.9559837f, 0.5441177f, 1f)]
public class ANIM_SpineAnimationTrack : TrackAsset
{

    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        PlayableDirector fallBackDirect = go.GetComponent<PlayableDirector>();
        // The owner object must carry a PlayableDirector whose asset is a TimelineAsset. The
        // lookup's return value is not kept.
        TimelineAsset t = fallBackDirect.playableAsset as TimelineAsset;
        TLTracksUtil.GetShotTrack(t, true);

        return ScriptPlayable<ANIM_SpineAnimationMixerBehaviour>.Create(graph, inputCount);
    }
}
