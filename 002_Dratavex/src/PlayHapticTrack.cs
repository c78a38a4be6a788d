/*
 * Track wiring the haptic mixer, behaviour and clip types into ClipAwareTrack.
 */
using UnityEngine.Timeline;

[TrackColor(0.5f, 0.5f, 0f)]
[TrackClipType(typeof(PlayHapticClip))]
public class PlayHapticTrack : ClipAwareTrack<PlayHapticMixerBehaviour, PlayHapticBehaviour, PlayHapticClip>
{
}
