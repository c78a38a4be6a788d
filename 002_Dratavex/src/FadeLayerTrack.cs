using UnityEngine;
using UnityEngine.Timeline;

/// <summary>
/// Track for fade clips, bound to a LayerEffectLayer_Base.
/// </summary>
[TrackColor(1, 1, 0)]
[TrackClipType(typeof(FadeLayerClip))]
[TrackBindingType(typeof(LayerEffectLayer_Base))]
public class FadeLayerTrack : ClipAwareTrack<FadeLayerMixerBehaviour, FadeLayerBehaviour, FadeLayerClip>
{
}
