/*
 * Track for right-side character clips, plugging the right mixer, behaviour and clip types into
 * ClipAwareTrack.
 */
using UnityEngine.Timeline;

[TrackColor(0.9f, 0.8f, 1f)]
[TrackClipType(typeof(LLCharacterClipRight))]
public class LLCharacterTrackRight : ClipAwareTrack<LLCharacterMixerBehaviourRight, LLCharacterBehaviourRight,  LLCharacterClipRight>
{

}
