/*
 * Clip asset for ink knots; each playable is built from template.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class INK_KnotsClip : PlayableAsset, ITimelineClipAsset
{
    public INK_KnotsBehaviour template = new INK_KnotsBehaviour ();

    public ClipCaps clipCaps
    {
        // No caps, so knot clips cannot blend; the mixer reports a knot only while its clip has
        // weight 1.
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<INK_KnotsBehaviour>.Create(graph, template);

        return playable;
    }
}
