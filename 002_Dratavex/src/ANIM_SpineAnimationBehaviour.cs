/*
 * Per-clip Spine animation settings (name, loop, track index) and the transform whose
 * Scr_SpineCtrl plays them.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TMPro;
using UnityEngine.UI;

[System.Serializable]
[NotKeyable]
public class ANIM_SpineAnimationBehaviour : PlayableBehaviour
{
    public Transform LinkedTransform;
    private Scr_SpineCtrl animTarget;
    /// <summary>
    /// Fetches Scr_SpineCtrl from LinkedTransform on first read, then reuses it.
    /// </summary>
    public Scr_SpineCtrl AnimTarget
    {
        get
        {
            if (animTarget == null)
                animTarget = LinkedTransform.GetComponent<Scr_SpineCtrl>();
            return animTarget;
        }
    }

    public string animName;
    public bool loop;
    public int trackID;

    /// <summary>
    /// Runtime-only flag the mixer uses to fire each clip once; it is not serialized with the clip.
    /// </summary>
    [System.NonSerialized]
    public bool played;

    public override void OnPlayableCreate (Playable playable)
	{
	}
}
