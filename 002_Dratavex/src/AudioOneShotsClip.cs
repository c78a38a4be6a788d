/*
 * Stores the sound and volume for one clip on an AudioOneShotsTrack, and builds each playable from
 * that template. The mixer plays the sound once each time the clip's weight turns non-zero.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class AudioOneShotsBehaviour : PlayableBehaviour
{
    public AudioClip clip;
    public float volume = 1;
    /// <summary>
    /// played is not serialized, so every new playable starts ready to fire.
    /// </summary>
    [NonSerialized]
    public bool played;

    public override void OnPlayableCreate(Playable playable)
    {

    }
}
[Serializable]
public class AudioOneShotsClip : PlayableAsset, ITimelineClipAsset
{
    public AudioOneShotsBehaviour template = new AudioOneShotsBehaviour();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<AudioOneShotsBehaviour>.Create(graph, template);

        return playable;
    }
}
