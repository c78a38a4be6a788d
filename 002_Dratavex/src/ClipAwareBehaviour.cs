/*
 * Clip timing in timeline seconds, written into the template by ClipAwareTrack.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ClipAwareBehaviour : PlayableBehaviour
{
    public double duration;
    public double startTime;
    public double endTime;
}
