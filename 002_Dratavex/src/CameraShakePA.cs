/*
 * Clip data and clip asset for camera shake. Each clip stores shake strength and smoothing, the
 * camera it last drove, and the start, end and duration times that CameraShakeTrack fills in. New
 * clips default to one second long.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class CameraShakeBehaviour : ClipAwareBehaviour
{
    public View LinkedView;
    public float ShakeAmount;

    public bool Smooth;
    public float SmoothAmount;

    public AnimationCurve Curve;

    [NonSerialized] public bool played;

    /// <summary>
    /// The mixer sets target during evaluation and uses it to reset the parent rotation after the
    /// clip is left.
    /// </summary>
    public Camera target;

    public override void OnPlayableCreate(Playable playable)
    {
        
    }
    
}
[Serializable]
public class CameraShakeClip : PlayableAsset, ITimelineClipAsset
{
    public CameraShakeBehaviour template = new CameraShakeBehaviour();

    public override double duration
    {
        get
        {
            return 1.0;
            
        }
    }

    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<CameraShakeBehaviour>.Create(graph, template);
        return playable;
    }
}
