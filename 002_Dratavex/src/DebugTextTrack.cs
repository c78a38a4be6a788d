/*
 * Track binding debug text clips to the debug text mixer.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackColor(0.8f, 1, 0.3f)]
[TrackClipType(typeof(DebugTextClip))]
public class DebugTextTrack : ClipAwareTrack<DebugTextMixerBehaviour, DebugTextBehaviour, DebugTextClip>
{

}
