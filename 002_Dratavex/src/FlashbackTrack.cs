/*
 * Track binding flashback clips to the flashback mixer.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackColor(1, 0.8f, 0.9f)]
[TrackClipType(typeof(FlashbackClip))]
public class FlashbackTrack : ClipAwareTrack<FlashbackMixerBehaviour, FlashbackBehaviour, FlashbackClip>
{
}
