/*
 * Runs a beatmap recording demo: it sets the renderer's visible measures, loops the clock after
 * them, and hands the recorder a new empty beatmap. Each recorded or removed beat is logged, and
 * then the whole beatmap is drawn again. The two TestConversions methods log round trips between
 * clock times and beat timings.
 */
using UnityEngine;

public class BeatmapDemo : MonoBehaviour {
    public AudioClock AudioClock;

    public Metronome metronome;
    public bool debugMetronome = true;
    public BeatmapRecorder BeatmapRecorder;
    public int measures = 12;
    public BeatmapRenderer BeatmapMapRenderer;

    public Beatmap Beatmap;

    private void Awake() {
        // Set in Awake so the renderer has its measure count before any Start runs.
        BeatmapMapRenderer.VisibleMeasures = measures;
    }

    private void Start() {
        // With the default 12 measures this passes 13, 1, 1, one past the visible measure count.
        AudioClock.LoopAfter.Set(measures + 1, 1, 1, true);

        Beatmap = new Beatmap();
        // The recorder and this demo share one Beatmap object, so the beats the recorder adds are
        // what the renderer draws.
        BeatmapRecorder.Beatmap = Beatmap;

        if (debugMetronome) {
            AudioClock.StartMetronome(metronome);
        }
        Scr_InputMaster.Instance.EnableMap("Minigames", false);
    }

    private void OnEnable() {
        // Subscribed in OnEnable and removed in OnDisable, so a disabled demo gets no callbacks
        // and the recorder holds no reference to it.
        BeatmapRecorder.OnBeatRecorded += HandleBeatRecorded;
    }

    private void OnDisable() {
        BeatmapRecorder.OnBeatRecorded -= HandleBeatRecorded;
    }

    private void HandleBeatRecorded(BeatmapRecorder recorder, BeatmapBeat beat, bool added) {
        string action = added ? "recorded" : "removed";
        Debug.Log($"Beat {action}: {beat} / clock said: {AudioClock.BeatCount}");
        // Redraws the full beatmap on every change rather than only the changed beat.
        BeatmapMapRenderer.RenderBeatmap(recorder.Beatmap);
    }

    private void TestConversions(AudioClock clock) {
        // Converts the clock's beat count to a time and back to the nearest beat; the last log
        // compares the two.
        double tics = AudioClock.GetQuantizedTime(clock.BeatCount, false);
        var beats2 = AudioClock.NearestBeatFromTime(tics);

        Debug.Log(AudioClock.LooseTimer());
        Debug.Log(tics);

        double lt = AudioClock.LooseTimer() - AudioClock.StartTime;
        double tics2 = tics - AudioClock.StartTime;

        Debug.Log(lt);
        Debug.Log(tics2);

        Debug.Log($"time {tics} - startTime {AudioClock.StartTime} = {tics - AudioClock.StartTime}");

        Debug.Log($"{clock.BeatCount} vs {beats2}");
    }

    private void TestConversions2() {
        double time = 0;
        for (int i = 0; i < 100; i++) {
            BeatTiming bt = AudioClock.NearestBeatFromTime(AudioClock.StartTime + time);
            Debug.Log($"{time} -> {bt}");

            // Advances one sixteenth per step, logging 100 consecutive sixteenths from the clock's
            // start time.
            time += AudioClock.SixteenthLength;
        }
    }
}
