/*
 * Describes one camera zoom for the music video. It records Camera.main's orthographic size when
 * constructed and the target Scale from the start beat, and gives the eased value for any DSP time
 * between the start beat and the end time. The end time comes either from a separate end beat or
 * from the start beat's own timing, and SyncTo can replace it with a timing derived from
 * _endTimeDsp.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class MusicVideoCameraZoom : MusicVideoSyncedEvent
{
    public BeatTiming EndBeatTiming;
    public BeatmapBeat EndBeatmapBeat;
    public View View;
    public Camera Camera;
    public float StartScale;
    public float EndScale;
    public Easing.Function EasingFunction;
    public double _endTimeDsp;
    public bool Finished;
    /// <summary>
    /// True when the zoom was built without an end beat.
    /// </summary>
    public bool Instant => EndBeatmapBeat == null;

    public double StartTimeDsp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return StartBeat.DspTime; }
    }
    public double EndTimeDsp
    {
        // EndBeatTiming takes precedence when set, and SyncTo always sets it.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return EndBeatTiming != null ? EndBeatTiming.DspTime : EndBeatmapBeat.DspTime; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MusicVideoCameraZoom(View view, BeatmapZoomBeat startBeat, BeatmapZoomBeat endBeat = null)
    {
        StartBeat = startBeat;
        // Without an end beat, the end timing is the start beat's own time.
        if (endBeat == null)
            EndBeatTiming = startBeat.Time;
        else
            EndBeatmapBeat = endBeat;
        View = view;
        Camera = Camera.main;

        // The start value is Camera.main's orthographic size when the zoom is constructed, while
        // the end value is the beat's Scale field.
        StartScale = Camera.orthographicSize;
        EndScale = startBeat.Scale;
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
        // The fraction is elapsed time over the span: with a start of 4.0, an end of 5.0 and now
        // 4.25, it is 0.25 before easing. It is not clamped here.
        float frac = (float)(((float)(dspTime - StartBeat.DspTime)) / (EndTimeDsp - StartBeat.DspTime));
        return EasingFunction(frac);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetScaleAt(double dspTime)
    {
        float frac = GetFrac(dspTime);
        // Mathf.Lerp clamps the eased fraction to 0..1, so the value stays between StartScale and
        // EndScale.
        return Mathf.Lerp(StartScale, EndScale, frac);
    }
}
