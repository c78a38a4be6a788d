/*
 * Clip data and clip asset for camera zoom. Each clip stores start and end scales, a progress
 * curve and the camera it last drove, with its times filled in by CameraZoomTrack. New clips
 * default to one second long.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class CameraZoomBehaviour : ClipAwareBehaviour
{
    [NonSerialized] public bool played;
    
    public View LinkedView;

    /// <summary>
    /// Both scales default to 1, so a fresh clip holds orthographicSize at FinalHeight.
    /// </summary>
    public float startScale = 1;
    public float endScale = 1;

    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    /// <summary>
    /// The mixer sets target during evaluation and uses it to snap the size after the clip is left.
    /// </summary>
    public Camera target;

    public override void OnPlayableCreate(Playable playable)
    {

    }
}
[Serializable]
public class CameraZoomClip : PlayableAsset, ITimelineClipAsset
{
    public CameraZoomBehaviour template = new CameraZoomBehaviour();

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
        var playable = ScriptPlayable<CameraZoomBehaviour>.Create(graph, template);
        return playable;
    }
}
