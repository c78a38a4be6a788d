/*
 * Describes one camera move for the music video. It records Camera.main's position when
 * constructed and the target position from the start beat, and gives the eased position for any
 * DSP time between the start beat and the end time. The end time comes either from a separate end
 * beat or from the start beat's own timing, and SyncTo can replace it with a timing derived from
 * _endTimeDsp.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class MusicVideoCameraPan : MusicVideoSyncedEvent
{
    public BeatTiming EndBeatTiming;
    public BeatmapBeat EndBeatmapBeat;
    public View View;
    public Camera Camera;
    public Vector3 StartPosition;
    public Vector3 EndPosition;
    public Easing.Function EasingFunction;
    public double _endTimeDsp;
    public bool Finished;
    /// <summary>
    /// True when the pan was built without an end beat.
    /// </summary>
    public bool Instant => EndBeatmapBeat == null;

    public double StartTimeDsp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return StartBeat.DspTime; }
    }
    public double EndTimeDsp
    {
        // EndBeatTiming takes precedence when set. The constructor sets exactly one of the two,
        // but after SyncTo, EndBeatTiming is set either way.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return EndBeatTiming != null ? EndBeatTiming.DspTime : EndBeatmapBeat.DspTime; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MusicVideoCameraPan(View view, BeatmapPanBeat startBeat, BeatmapPanBeat endBeat = null)
    {
        StartBeat = startBeat;
        // Without an end beat, the end timing is the start beat's own time, so the start and end
        // share one moment.
        if (endBeat == null)
            EndBeatTiming = startBeat.Time;
        else
            EndBeatmapBeat = endBeat;
        View = view;
        Camera = Camera.main;

        // The start position is wherever Camera.main sits when the pan is constructed, not when it
        // begins playing.
        StartPosition = Camera.transform.position;
        EndPosition = startBeat.Position;
        EasingFunction = Easings.GetFunction(startBeat.Ease);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SyncTo(AudioClock audioClock)
    {
        EndBeatTiming = audioClock.BeatTimingFromDspTime(_endTimeDsp);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetFrac(double dspTime)
    {
        // The fraction is elapsed time over the span before easing: with a start of 10.0, an end
        // of 12.0 and now 11.0, it is 0.5. It is not clamped here.
        float frac = (float)(((float)(dspTime - StartBeat.DspTime)) / (EndTimeDsp - StartBeat.DspTime));
        return EasingFunction(frac);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetPositionAt(double dspTime)
    {
        float frac = GetFrac(dspTime);
        // Vector3.Lerp clamps the eased fraction to 0..1, so the result stays between the two
        // positions.
        return Vector3.Lerp(StartPosition, EndPosition, frac);
    }
}
