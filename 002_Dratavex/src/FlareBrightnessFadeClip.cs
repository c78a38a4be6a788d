/*
 * Clip asset for lens flare brightness fades; each playable is built from template.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Timeline;

[Serializable]
public class FlareBrightnessFadeClip : PlayableAsset, ITimelineClipAsset
{
    public FlareBrightnessFadeBehaviour template = new FlareBrightnessFadeBehaviour();

    public ClipCaps clipCaps
    {
        // All caps, including blending, so overlapping clips cross-fade through their weights.
        get { return ClipCaps.All; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<FlareBrightnessFadeBehaviour>.Create(graph, template);
        return playable;
    }
}
