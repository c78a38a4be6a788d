/*
 * Clip asset with no clip caps. CreatePlayable builds the behaviour from template, then resolves
 * the exposed director reference through the graph's resolver and stores it on the created
 * behaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class TL_RevOtherTLClip : PlayableAsset, ITimelineClipAsset
{
    public ExposedReference<PlayableDirector> playableDir;

    public ClipCaps clipCaps {
        get { return ClipCaps.None; }
    }

    public TL_RevOtherTLBehaviour template = new TL_RevOtherTLBehaviour();

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TL_RevOtherTLBehaviour>.Create(graph, template);
        TL_RevOtherTLBehaviour revClip = playable.GetBehaviour();
        revClip.playableDir = playableDir.Resolve(graph.GetResolver());
        return playable;
    }
}
