/*
 * Creates one ANIM_CharacterBehaviour playable per clip from the template and gives it the scene
 * CharacterCtrl bound to this clip.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[Serializable]
public class ANIM_CharacterClip : PlayableAsset, ITimelineClipAsset
{
    public ANIM_CharacterBehaviour      template = new ANIM_CharacterBehaviour ();

	public ExposedReference<CharacterCtrl>  CharacterController;

    public ClipCaps clipCaps
	{
		get { return ClipCaps.None; }
	}

    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
	{		
		var playable = ScriptPlayable<ANIM_CharacterBehaviour>.Create (graph, template);
		ANIM_CharacterBehaviour clone = playable.GetBehaviour();
        // The graph's resolver maps the exposed reference to a scene object, which is set on the
        // clone rather than on the asset's template.
        clone.CharacterController = CharacterController.Resolve (graph.GetResolver ());
		return playable;
	}
}
