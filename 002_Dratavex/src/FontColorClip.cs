/*
 * Clip asset for text colour fades; all caps, so overlapping clips cross-fade.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Timeline;
using UnityEngine.UI;

[Serializable]
public class FontColorClip : PlayableAsset, ITimelineClipAsset
{
    public FontColorBehaviour template = new FontColorBehaviour ();
    /// <summary>
    /// Scene reference kept as an ExposedReference and resolved per playable.
    /// </summary>
    public ExposedReference<TextMeshProUGUI> TextTarget;

    public ClipCaps clipCaps
    {
        get { return ClipCaps.All; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<FontColorBehaviour>.Create(graph, template);
        FontColorBehaviour clone = playable.GetBehaviour();
        // The resolved text goes onto the new behaviour, so the mixer reads the target from its
        // inputs.
        clone.TextTarget = TextTarget.Resolve(graph.GetResolver());
        return playable;
    }
}
