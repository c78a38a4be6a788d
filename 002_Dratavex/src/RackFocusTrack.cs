/*
 * Track wiring the rack focus mixer, behaviour and clip types into ClipAwareTrack.
 */
using UnityEngine.Timeline;

[TrackColor(0.8f, 1f, 0.9f)]
[TrackClipType(typeof(RackFocusClip))]
public class RackFocusTrack : ClipAwareTrack<RackFocusMixerBehaviour, RackFocusBehaviour, RackFocusClip>
{
}
