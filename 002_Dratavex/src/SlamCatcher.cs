/*
 * Runs the timing for "slam" beats on one side of the screen. BuildFromBeatmap creates a Slam for
 * each beat whose type is in CapturedBeatTypes. Init converts their timings to DSP time and sorts
 * them. Each frame, Update slides slams in, judges a stick press against the single focused slam,
 * marks expired slams as misses and moves focus on. SlamCatcherTweaks holds static tuning shared
 * by both classes, and HandlePop turns each outcome into haptic and visual feedback.
 */
using System.Collections.Generic;
using System.Linq;
using Dratavex;
using Rewired;
using Twin;
using UnityEngine;
using UnityEngine.UI;


[TrackClassInDebug("SlamCatcher", InstanceTrackingType.DisabledOnly, StaticTrackingType.DisabledOnly)]
public class SlamCatcherTweaks {
    /// <summary>
    /// Seconds a slam takes to travel from y1 to y2; it arrives exactly on its beat.
    /// </summary>
    [Range(1, 8)]
    public static float AnimateInTime = 2.0f;
    /// <summary>
    /// Anchored y positions: a slam starts at y1 and lands at y2.
    /// </summary>
    public static float y1 = 1300.0f;
    public static float y2 = 0.0f;
    [Range(0.0225f, 0.6f)]
    public static float W5 = 0.18f;  // How close the player must get to accurately complete an action
    [Range(0.0225f, 1f)]
    public static float W_IGNORE_PAST = 0.5f;
    [Header("Analog Stick Sensitivity")]
    [Range(0.00001f, 1f)]
    public static float AnalogSensitivity = 0.2f;
    [Header("Haptics")]
    public static bool HapticsEnabled = true;
    [Range(0.00001f, 2.0f)]
    public static float HapticIntensity = 0.5f;
    [Range(0.00001f, 3.0f)]
    public static float HapticSpeed = 1.0f;
    public static bool UseHapticSides = true;
    [Header("Sound")]
    public static bool PlayHitSounds = true;
    [Range(0f, 1f)]
    public static float HitVolume = 1f;
    public static bool PlayMissSounds = false;
    [Range(0f, 1f)]
    public static float MissVolume = 1f;
}


/// <summary>
/// Ascending or descending slamming cards, playing super punch
/// </summary>
public class Slam: MonoBehaviour
{

    /// <summary>
    /// A negative value marks an unscheduled slam. Reset sets it, Init replaces it and Step ignores
    /// slams that still carry it.
    /// </summary>
    public double BeatTimeDsp = -1.0;

    // state
    public BeatTiming BeatTiming;

    [field: SerializeField]
    public bool Popped { get; private set; }  // Whether the slam has been popped (successfully or not)
    public bool Success;          // Only valid when Popped is true

    public Side Side;

    public GameObject SlamVisual;
    public RectTransform RectTransform;
    public ImageFlipbook PopAnim;
    public LightningAnim lightningAnim;
    public Animator FailAnimator;
    /// <summary>
    /// Beat time minus AnimateInTime. For example, a beat at 10.0 with the default 2.0 appears at
    /// 8.0.
    /// </summary>
    public double StartTime {  // When the slam appears to the player
        get {
            return BeatTimeDsp - SlamCatcherTweaks.AnimateInTime;
        }
    }

    public void Awake()
    {
        if (RectTransform == null) RectTransform = GetComponent<RectTransform>();
    }

    public void Reset()
    {
        if (RectTransform == null) RectTransform = GetComponent<RectTransform>();
        // Returns the slam to its unpopped, unscheduled state at the top of its travel, with its
        // visual showing.
        BeatTimeDsp = -1.0;
        Popped = false;
        RectTransform.anchoredPosition =
            new Vector2(RectTransform.anchoredPosition.x,
                        SlamCatcherTweaks.y1);
        SlamVisual.SetActive(true);
    }

    /// <summary>Advance the slam by one frame</summary>
    public void Step(double dspTime)
    {
        // If we've popped, or not initialized, nothing to do (Inactive, invalid BeatTimeDsp)
        if (Popped || BeatTimeDsp < 0.0)
            return;

        // Alg: Lerp to final position
        float t = Mathf.Clamp01((float) ((dspTime - StartTime) / SlamCatcherTweaks.AnimateInTime));
        // With the defaults, at dspTime 9.0 for a start of 8.0, t is 0.5 and y is 650. t is
        // clamped, so y holds at y2 after the beat.
        float y = Mathf.Lerp(SlamCatcherTweaks.y1, SlamCatcherTweaks.y2, t);
        RectTransform.anchoredPosition = new Vector2(RectTransform.anchoredPosition.x, y);
    }

    public void Pop(bool success)
    {
        // So we don't increment combo etc. for missing twice.
        if (Popped)
            return;

        // Popped slams no longer move, because Step returns early for them.
        Popped = true;
        SlamVisual.SetActive(false);

        if (success) {
            // Positive feedback
            PopAnim.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
            PopAnim.gameObject.SetActive(true);
            lightningAnim.gameObject.SetActive(true);
            
            // Mirrors the lightning horizontally for right-side slams.
            if (Side == Side.Right)
                lightningAnim.GetComponent<RectTransform>().localScale = new Vector3(-1f, 1f, 1f);
        }
        else {
            FailAnimator.SetTrigger("play");
            // Negative feedback
        }
        this.Success = success;
    }
}


public class SlamCatcher: MonoBehaviour
{
    /// <summary>
    /// Sorted by beat time after Init; focusedIndex points into this list.
    /// </summary>
    public List<Slam> Slams = new();
    public SO_OneShotGamepadFeedback GamepadFeedback;
    public SO_OneShotGamepadFeedback GamepadFeedbackOnShow;

    public string[] CapturedBeatTypes = new string[]{"slam"};
    private bool initialized = false;
    /// <summary>
    /// Only ever increases during play, one step per popped focused slam. Init resets it to 0.
    /// </summary>
    private int focusedIndex;
    public string AxisAction;
    public float StickThreshold = 0.8f;
    public RewiredAxisButtons.Dir Direction = RewiredAxisButtons.Dir.NEGATIVE;

    private Rewired.Player player;
    private RewiredAxisButtons axisButtons;

    public Side Side = Side.Left;
    public AudioClock AudioClock;
    public AudioLogger AudioLogger;

    public GameObject SlamPrefab;
    public GameObject SlamContainer;
    public PerformanceEffects PerformanceEffects;

    public Image Target;
    public GameObject[] ArrivalFrames;
    private bool fading;
    private float fadeStart;

    private void Start()
    {
        player = Rewired.ReInput.players.GetPlayer(0);
        // Presses count once the stick passes 0.8 along the axis.
        axisButtons = new RewiredAxisButtons(player,
            0.8f);
        Hide();
    }

    // Gets called when level is laaded
    // Spawns sprites, amongst other things
    public void BuildFromBeatmap(Beatmap beatmap) {
        // Update stays idle until Init runs, since the Slam objects are rebuilt here without DSP
        // times.
        initialized = false;

        // Cleans up if this component is re-initialized
        foreach (Slam slam in this.Slams) {
            Destroy(slam.gameObject);
        }
        this.Slams.Clear();

        foreach (BeatmapBeat beat in beatmap.Beats) {
            // Only beats whose type exactly matches an entry in CapturedBeatTypes become slams.
            if (System.Array.IndexOf(CapturedBeatTypes, beat.BeatType) != -1) {
                GameObject go = Instantiate(SlamPrefab, SlamContainer.transform);
                Slam slam = go.GetComponent<Slam>();
                // The clone gives each slam its own timing object.
                slam.BeatTiming = beat.BeatTiming.Clone();
                slam.Side = Side;
                // Kept hidden until Update reaches the slam's StartTime.
                go.SetActive(false);
                this.Slams.Add(slam);
            }
        }
    }

    // Gets called when level/start tutorial is fired
    // Sets up readiness for incoming Updates
    public void Init()
    {
        this.focusedIndex = 0;

        // With no slams, the method returns before setting initialized, so Update never runs its
        // logic.
        if (Slams.Count == 0)
            return;

        for (int i = 0; i < Slams.Count; i++) {
            Slam slam = Slams[i];
            // DSP times depend on the audio clock, so they are computed here and not at build
            // time. The sort that follows relies on them.
            slam.BeatTimeDsp = slam.BeatTiming.AsDspTime(this.AudioClock);
            slam.gameObject.SetActive(false);
        }

        // Sort by time
        Slams.Sort((a, b) => (a.BeatTimeDsp).CompareTo(b.BeatTimeDsp));
        Hide();
        initialized = true;
    }

    private void Update()
    {
        if (!this.initialized)
            return;

        // How far into the song are we?
        double dspTime = this.AudioClock.LooseTimer();

        // Slide in (and init positions)
        for (int i = 0; i < Slams.Count; i++) {
            Slam slam = Slams[i];
            // A slam stays active from its start time on, and Step does nothing once it has
            // popped.
            if (dspTime >= slam.StartTime) {
                slam.gameObject.SetActive(true);
                slam.Step(dspTime);
            }
        }


        // ** BEGIN Analog support
        bool press = axisButtons.GetAxisAsButton(AxisAction, Direction);
        // Returns null once focus runs past the last slam, which turns off press handling.
        Slam current = Slams.ElementAtOrDefault(focusedIndex);

        if (press && current != null && !current.Popped) {
            // Negative when the press is early and positive when it is late.
            double offset = dspTime - current.BeatTimeDsp;
            if (BeatTiming.InWindow(offset, SlamCatcherTweaks.W_IGNORE_PAST)) {
                // A press inside the ignore window but outside W5 still consumes the slam, as a
                // miss.
                bool success = BeatTiming.InWindow(offset, SlamCatcherTweaks.W5);
                current.Pop(success);
                HandlePop(current, success, offset);
            }
        }

        for (int i = 0; i < Slams.Count; i++) {
            Slam slam = Slams[i];
            // For example, with a beat at 10.0 and W5 at 0.18, an unpressed slam is missed once
            // dspTime passes 10.18.
            if (!slam.Popped && dspTime > (slam.BeatTimeDsp) + SlamCatcherTweaks.W5) {
                double offset = dspTime - slam.BeatTimeDsp;
                slam.Pop(false);
                HandlePop(slam, false, offset);

                AudioLogger.Log("[Slam " + (i + 1) + "] Miss! (no press)");
                // Sorting by time and advancing focus on each pop keep the focused slam the
                // earliest unpopped one, so this branch only logs.
                if (i != focusedIndex) {
                    // Should be impossible
                    AudioLogger.Log("[Slam " + (i + 1) + "] Warning: missed slam was not focusedIndex / impossible to hit!", error: true);
                }
            }
        }

        // current was read before the auto-miss loop, so a focused slam that expired this frame
        // also moves focus on.
        if (current != null && current.Popped)
            this.focusedIndex += 1;
        // ** END Analog support


        // Sequenced growing circle
        if (this.fading) {
            // Seconds since Show, on GameTime.
            float time = GameTime.time - this.fadeStart;

            // Alpha rises linearly and reaches 1 at 1/6 second.
            Target.color = new Color(1f, 1f, 1f, time / (1f / 6f));

            // Frame 0 shows from 0 to 4/60 s and from 5/60 to 8/60 s. Frame 1 shows from 9/60 to
            // 11/60 s and from 12/60 to 13/60 s.
            ArrivalFrames[0].SetActive(
                (time >= 0f && time < 4f/60f) ||
                (time >= 5f/60f && time < 8f/60f));
            ArrivalFrames[1].SetActive(
                (time >= 9f/60f && time < 11f/60f) ||
                (time >= 12f/60f && time < 13f/60f));

            // The sequence stops updating after 7/30 s (14/60 s), by which point both frames are
            // off.
            if (time > (7f/30f))
                this.fading = false;

        }

    }

    public void HandlePop(Slam slam, bool success, double offset)
    {
        // A hit plays the pad rumble on this catcher's side, if enabled, and pulses the camera
        // scale using the BeatCatcherTweaks values.
        if (success) {
            if (SlamCatcherTweaks.HapticsEnabled)
                Scr_GamepadManager.Instance.PlayGamepadFeedback(
                    this.GamepadFeedback, this.Side, SlamCatcherTweaks.HapticSpeed, SlamCatcherTweaks.HapticIntensity
                );
            this.PerformanceEffects.CameraPulse(
                BeatCatcherTweaks.CamPulseScale,
                1f,
                BeatCatcherTweaks.CamPulseDuration,
                Easing.EaseInOutSine
            );
        }
        else {
            // A miss flashes chromatic aberration instead.
            this.PerformanceEffects.ChromaticAberrationPulse(
                BeatCatcherTweaks.CAIntensity,
                BeatCatcherTweaks.CADuration,
                BeatCatcherTweaks.CASplit
            );
        }
        Hide();
    }

    public void Show()
    {
        this.fading = true;
        this.fadeStart = GameTime.time;

        // The show rumble is optional and plays only when an asset is assigned.
        if (this.GamepadFeedbackOnShow != null)
            Scr_GamepadManager.Instance.PlayGamepadFeedback(
                this.GamepadFeedbackOnShow, this.Side, SlamCatcherTweaks.HapticSpeed, SlamCatcherTweaks.HapticIntensity
            );
    }

    public void Hide()
    {
        // Hides the target instantly by making its colour fully transparent and turning off both
        // arrival frames.
        Target.color = Color.clear;
        ArrivalFrames[0].SetActive(false);
        ArrivalFrames[1].SetActive(false);
    }
}
