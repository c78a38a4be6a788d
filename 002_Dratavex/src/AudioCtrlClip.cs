/*
 * Per-clip audio settings for an AudioCtrl track, and the clip asset that builds each clip's
 * playable from the template. AudioCtrlMixerBehaviour reads these fields every frame to decide
 * fade-ins and fade-outs.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class AudioCtrlBehaviour : PlayableBehaviour
{
    public AudioClip audioClip;
    public float fadeInDuration = 1;
    /// <summary>
    /// The default fade curves run linearly from key (0,0) to key (1,1).
    /// </summary>
    public AnimationCurve fadeInCurve = new AnimationCurve(new Keyframe(1, 1), new Keyframe(0, 0));
    public float fadeToVolume = 1;
    public float fadeOutDuration = 1;
    public AnimationCurve fadeOutCurve = new AnimationCurve(new Keyframe(1, 1), new Keyframe(0, 0));
    public bool loop;
    public bool persistant;
    public bool targetMusic = true;
    public bool targetAmbience;
    public AudioCtrl optAudioCtrlTarget;
    /// <summary>
    /// played is not serialized, so it starts false on each new playable. The mixer sets it when a
    /// fade-in starts and clears it when the clip's weight drops back to zero.
    /// </summary>
    [NonSerialized]
    public bool played;

    public override void OnPlayableCreate(Playable playable)
    {

    }
}
[Serializable]
public class AudioCtrlClip : PlayableAsset, ITimelineClipAsset
{
    public AudioCtrlBehaviour template = new AudioCtrlBehaviour();

    public ClipCaps clipCaps
    {
        // ClipCaps.None gives these clips no blending, looping, speed or extrapolation options in
        // the Timeline editor.
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<AudioCtrlBehaviour>.Create(graph, template);

        return playable;
    }
}
