/*
 * Clip asset that lasts one second and offers no clip caps. CreatePlayable builds the behaviour
 * from template, then resolves the exposed director reference through the graph's resolver and
 * stores it on the created behaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class TL_PlayOtherTLClip : PlayableAsset, ITimelineClipAsset {

    public ExposedReference<PlayableDirector> PlayableDirector;
    public override double duration => 1;

    public ClipCaps clipCaps {
        get { return ClipCaps.None; }
    }

    public TL_PlayOtherTLBehaviour template = new TL_PlayOtherTLBehaviour();

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) {
        var playable = ScriptPlayable<TL_PlayOtherTLBehaviour>.Create(graph, template);
        TL_PlayOtherTLBehaviour clone = playable.GetBehaviour();
        clone.PlayableDirector = PlayableDirector.Resolve(graph.GetResolver());
        return playable;
    }
}
