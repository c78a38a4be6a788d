/*
 * Clip carrying a line ID and a played flag; the mixer uses the flag to report each line to
 * progression once each time the clip becomes active. The clip builds its playable from the
 * template and has no blending capabilities.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class SocialMediaMessageBehaviour : PlayableBehaviour
{
    public string LineID;
    public bool played;

    public override void OnPlayableCreate(Playable playable)
    {
        
    }
}

[System.Serializable]
public class SocialMediaMessageClip : PlayableAsset, ITimelineClipAsset
{
    public SocialMediaMessageBehaviour template = new SocialMediaMessageBehaviour();
    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<SocialMediaMessageBehaviour>.Create(graph, template);

        return playable;
    }
}
