/*
 * Per-clip character data for a Timeline track; takes the Spine skeleton asset from the linked
 * CharacterCtrl's character data whenever a controller is set.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TMPro;
using UnityEngine.UI;
using Spine.Unity;

[System.Serializable]
[NotKeyable]
public class ANIM_CharacterBehaviour : PlayableBehaviour
{
    public CharacterCtrl        CharacterController;
	public SkeletonDataAsset    skeleton;
    public string               expressionName;

    public override void OnPlayableCreate (Playable playable)
	{	
		if (CharacterController != null)
			skeleton = CharacterController.characterDataSO.skeletonDataAsset;
	}

    /// <summary>
    /// Repeats the copy at graph start, after the clip has set the resolved controller on this
    /// clone.
    /// </summary>
    public override void OnGraphStart (Playable playable)
	{
		if (CharacterController != null)
			skeleton = CharacterController.characterDataSO.skeletonDataAsset;
	}
}
