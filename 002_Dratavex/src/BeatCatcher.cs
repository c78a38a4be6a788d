/*
 * Runs the beat-catching rhythm round: it turns the catch beats of a beatmap into inactive beat
 * objects on three tracks, then each frame checks them against the audio clock and the stick
 * selection from BeatCatcherInput. BuildFromBeatmap must run before Init, which gives each beat
 * its DSP time and starts the arrival animation; Update does nothing until Init has run. A beat
 * becomes visible AnimateInTime before its time, slides along its track, and pops at its time,
 * counting as caught only if its track is selected in that frame. HandlePop then gives feedback
 * and raises the wheel's selectionTimeFrac on a catch or lowers it on a miss.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using System;

public class BeatCatcher : MonoBehaviour {

    public AudioClock AudioClock;

    public BeatCatcherInput input;
    public BeatTrack[] BeatTracks;
    /// <summary>
    /// Position in this array is the track index: track i is selected when the input's
    /// SelectedIndex equals i, and beatmap beats whose type is not listed here are ignored.
    /// </summary>
    public string[] TrackBeatTypes = {
        "catch_<",
        "catch_^",
        "catch_>"
    };
    public List<BeatCatcherBeat> Beats = new List<BeatCatcherBeat>();
    public Scr_Wheel wheel;
    /// <summary>
    /// Gates Update; it is false while beats are being rebuilt and until Init has given every beat
    /// its DSP time.
    /// </summary>
    private bool initialized = false;

    // Audio, Visual
    public SO_OneShotGamepadFeedback GamepadFeedback;
    public GameObject BeatPrefab;
    public PerformanceEffects PerformanceEffects;
    public CircleMeter WhiteArrivalFader;
    public ImageFlipbook HidePop;

    // Animation State
    private bool arriving = false;
    /// <summary>
    /// GameTime.time at which the current arrival began; AnimateArrival measures all its timing
    /// from here.
    /// </summary>
    private float arrivalStart = 0f;

    private void Start() {
        wheel.selectionTimeFrac = 0f;
    }

    public void BuildFromBeatmap(Beatmap beatmap) {
        initialized = false;

        // Old beat objects are destroyed before the list is cleared, so a rebuild leaves none of
        // them behind under the track containers.
        foreach (BeatCatcherBeat beat in Beats) {
            Destroy(beat.gameObject);
        }
        Beats.Clear();

        foreach (BeatmapBeat beat in beatmap.Beats) {
            // For example a beat of type catch_> gets track 2, while any type not in
            // TrackBeatTypes gives -1 and is skipped.
            int track = Array.IndexOf(TrackBeatTypes, beat.BeatType);
            if(track == -1) {
                continue;
            }

            GameObject prefab = Instantiate(BeatPrefab, BeatTracks[track].BeatContainer.transform);
            var bcBeat = prefab.GetComponent<BeatCatcherBeat>();
            bcBeat.BeatTiming = beat.BeatTiming.Clone();
            bcBeat.TrackIndex = track;
            // Kept inactive until Update reaches the beat's start time.
            prefab.SetActive(false);
            Beats.Add(bcBeat);
        }
    }

    public void Init() {
        foreach (BeatCatcherBeat beat in Beats) {
            // Each beat's DSP time comes from the clock here; StartTime and Step both read it, and
            // Step does nothing while it is still the -1 sentinel.
            beat.BeatTimeDsp = beat.BeatTiming.AsDspTime(AudioClock);
            beat.gameObject.SetActive(false);
        }
        Show();

        initialized = true;
    }

    private void Update() {
        if (!initialized) {
            return;
        }

        double dspTime = AudioClock.LooseTimer();

        for (int i = 0; i < BeatTracks.Length; i++) {
            // At most one ring is marked selected, and this happens before beats are checked, so
            // pops read this frame's selection.
            BeatTracks[i].BeatRing.selected = input.SelectedIndex == i;
        }

        for (int i = 0; i < Beats.Count; i++) {
            BeatCatcherBeat beat = Beats[i];

            // With AnimateInTime 2 and a beat at DSP time 10.0, the beat is shown from 8.0 on;
            // once shown it is not deactivated here, even after popping.
            if (dspTime >= beat.StartTime) {
                beat.gameObject.SetActive(true);
                if (!beat.Popped) {
                    beat.Step(dspTime);

                    bool trackSelected = BeatTracks[beat.TrackIndex].BeatRing.selected;
                    // Pop fires on the first frame at or past the beat time, so a catch depends
                    // only on which track is selected then; Popped keeps it from firing again.
                    if (!beat.Popped && dspTime >= beat.BeatTimeDsp) {
                        beat.Pop(trackSelected);
                        HandlePop(beat, trackSelected);
                    }
                }
            }
        }

        AnimateArrival();
    }

    private void AnimateArrival() {
        if (arriving) {
            float elapsed = GameTime.time - arrivalStart;
            // Fraction of a 0.25 s slide; 1-p is clamped to 0..1 and shaped by curve, and that
            // value drives the wheel's y offset (times -120) and the white fader's alpha.
            float p = elapsed / 0.25f;
            p = Dratavex.Math.curve(Mathf.Clamp01(1-p), 3, false);
            wheel.yOff = p * -120f;
            WhiteArrivalFader.FillColor = new Color(1f, 1f, 1f, p);

            // True while at least one ring is still waiting for its time.
            bool ringStillPending = false;
            // Ring i appears (26 + 10i)/60 s after arrival starts, which is about 0.43 s, 0.6 s
            // and 0.77 s; the loop reads BeatTracks[0] to [2], so there must be at least three
            // tracks.
            for (int i = 0; i < 3; i++) {
                if (elapsed >= (26 + i * 10) / 60f) {
                    BeatTrack track = BeatTracks[i];
                    if (!track.BeatRing.showing) {
                        track.BeatRing.Show();
                    }
                }
                else {
                    ringStillPending = true;
                }
            }
            // Arrival stops only after the last ring's time has passed, which also freezes the
            // wheel offset and the fader at their final values.
            if (!ringStillPending) {
                arriving = false;
            }
        }
    }

    public void HandlePop(BeatCatcherBeat beat, bool success) {
        if (success) {
            if (BeatCatcherTweaks.HapticsEnabled) {
                Dratavex.Side side = Dratavex.Side.Both;
                if (BeatCatcherTweaks.UseHapticSides) {
                    // Track 0 rumbles the left side and track 2 the right; any other track uses
                    // both.
                    side = beat.TrackIndex switch {
                        0 => Dratavex.Side.Left,
                        2 => Dratavex.Side.Right,
                        _ => Dratavex.Side.Both,
                    };
                }
                Scr_GamepadManager.Instance.PlayGamepadFeedback(GamepadFeedback, side, BeatCatcherTweaks.HapticSpeed, BeatCatcherTweaks.HapticIntensity);
            }

            PerformanceEffects.CameraPulse(BeatCatcherTweaks.CamPulseScale, 1f, BeatCatcherTweaks.CamPulseDuration, Easing.EaseInOutSine);
            // With the defaults, a catch adds 0.1 and a miss removes 0.3, clamped to 0..1; from
            // 0.25, a miss gives 0 rather than -0.05.
            wheel.selectionTimeFrac = Mathf.Clamp01(wheel.selectionTimeFrac + BeatCatcherTweaks.CatchWheelIncrease);
        }
        else {
            PerformanceEffects.ChromaticAberrationPulse(BeatCatcherTweaks.CAIntensity, BeatCatcherTweaks.CADuration, BeatCatcherTweaks.CASplit);
            wheel.selectionTimeFrac = Mathf.Clamp01(wheel.selectionTimeFrac - BeatCatcherTweaks.MissWheelDecrease);
        }
    }

    public void Show() {
        arriving = true;
        arrivalStart = GameTime.time;
        HidePop.gameObject.SetActive(false);
        wheel.gameObject.SetActive(true);

        // Applies the first arrival frame now, with elapsed 0; later frames come only from Update,
        // which runs them once initialized is true.
        this.AnimateArrival();
    }

    public void Hide() {
        // The pop image gets a random spin each time, and the rings are hidden while the wheel is
        // switched off at once.
        HidePop.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f));
        HidePop.gameObject.SetActive(true);
        foreach (var track in BeatTracks) {
            track.BeatRing.Hide();
        }
        wheel.gameObject.SetActive(false);
    }
}
