/*
 * Generic clip asset whose playable is built from template, so the start, end and duration the
 * track writes there reach the behaviour; subclasses choose the clip caps.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

public abstract class ClipAwareClip<T> : PlayableAsset, ITimelineClipAsset
    where T : ClipAwareBehaviour, new()
{
    public T template = new T ();

    public abstract ClipCaps clipCaps { get; }

    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<T>.Create (graph, template);
    }
}
