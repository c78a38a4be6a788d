/*
 * Track for left-side character clips, plugging the left mixer, behaviour and clip types into
 * ClipAwareTrack.
 */
using UnityEngine.Timeline;


[TrackColor(0.9f, 0.8f, 1f)]
[TrackClipType(typeof(LLCharacterClipLeft))]
public class LLCharacterTrackLeft : ClipAwareTrack<LLCharacterMixerBehaviourLeft, LLCharacterBehaviourLeft, LLCharacterClipLeft>
{
}
