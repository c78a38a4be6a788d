/*
 * Clip data and clip asset for camera pans. Each clip stores start and end pan positions, a
 * progress curve and the camera it last drove. CameraPanTrack fills in the clip's start, end and
 * duration times before the mixer evaluates it.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class CameraPanBehaviour : ClipAwareBehaviour
{
    public enum StandardPos
    {
        Center,
        FarLeft,
        FarRight,
        Top,
        Bottom,
        Custom
    }

    public StandardPos StartPosType;
    public Vector2 StartPos;

    public StandardPos EndPosType;
    public Vector2 EndPos;

    public View LinkedView;

    /// <summary>
    /// The default curve is linear, so clip progress maps directly to the lerp fraction.
    /// </summary>
    public AnimationCurve curve = AnimationCurve.Linear(0,0,1,1);

    [NonSerialized] public bool played;

    /// <summary>
    /// The mixer sets target during evaluation and uses it to snap the pan after the clip is left.
    /// </summary>
    public Camera target;

    public override void OnPlayableCreate(Playable playable)
    {
        
    }
    
}
[Serializable]
public class CameraPanClip : PlayableAsset, ITimelineClipAsset
{
    public CameraPanBehaviour template = new CameraPanBehaviour();

    public override double duration
    {
        get
        {
            // This is the default length given to new clips placed on the timeline.
            return 1.0;
            
        }
    }

    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<CameraPanBehaviour>.Create(graph, template);
        return playable;
    }
}
