/*
 * Timeline clip asset that builds an ANIM_SpineAnimationBehaviour from its template and binds the
 * scene Transform whose Spine controller plays it.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[Serializable]
public class ANIM_SpineAnimationClip : PlayableAsset, ITimelineClipAsset
{
	public ANIM_SpineAnimationBehaviour template = new ANIM_SpineAnimationBehaviour ();

	public ExposedReference<Transform> LinkedTransform;

    public ClipCaps clipCaps
	{
		get { return ClipCaps.None; }
	}

    /// <summary>
    /// Default length of a new clip on the timeline, one second.
    /// </summary>
    public override double duration
    {
        get
        {
            return 1;
        }
    }

    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
	{		
		var playable = ScriptPlayable<ANIM_SpineAnimationBehaviour>.Create (graph, template);
		ANIM_SpineAnimationBehaviour clone = playable.GetBehaviour ();
        // Resolved per graph, so each playable gets the scene Transform bound to this clip.
        clone.LinkedTransform = LinkedTransform.Resolve (graph.GetResolver ());
		return playable;
	}

    #region Unity stuff
    private void Awake()
    {
    }
    #endregion
}
