using UnityEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rewired;
using Dratavex;
using UnityEngine.Serialization;
using System;

// NB: don't use Awake, use Start

/// <summary>
/// Controls everything relevant about a single music beat, not including the particles etc
/// </summary>
public class MusicHit : MonoBehaviour {
    [Header("Measure must be positive to quantize (counts start on 1)")]
    public int measure = 1;
    public int beat = 1;
    public int sixteenth = 1;

    [Header("Setting an explicit time will override beat quantize")]
    public double targetHitTimeDsp = -1;

    [Header("Timing tweaks")]
    public double animateInTime = 2.0166666666666666;

    public double animateOutTime = 2.0166666666666666;
    public double beforeWindow = 0.4; // The window during which the player has to push the button to score a hit
    public double holdAtHitTime = 0.3; // How long to hold the particles after the targeted time before assuming the player missed

    // States
    public FaceButton faceButton = FaceButton.South;

    /// <summary>
    /// The numeric values matter: Started checks state &gt;= -1, so every state except None counts
    /// as started.
    /// </summary>
    enum VisualState {
        None = -2,
        AnimatingIn = -1,
        OnHit = 0,
        AnimatingOut = 1,
        Finished,
    }

    string actionName;
    VisualState state = VisualState.None;

    bool executed;
    bool passedHitTime;
    public int success; // 0 for miss, 1 for hit
    float executedTime;

    float hitTime;
    public float totalFrac;
    public bool popped;

    public bool focused = true;

    public GameObject effect;
    public MusicParticlesHit hit;
    public MusicParticlesDonutGlow donutGlow;
    public MusicParticlesString stringAnim; // Illustrates the string when the player misses
    public GameObject prompt;
    public Image promptImage;
    public Sprite spriteNorth;
    public Sprite spriteEast;
    public Sprite spriteSouth;
    public Sprite spriteWest;
    public GameObject target;
    public GameObject targetDebug;
    public bool debugShowPassIndicator = false;

    public Action<MusicHit, bool> OnExecute;

    public Player rewiredPlayer;
    public AudioClock audioClock;
    public AudioClip hitClip;
    public AudioClip missClip;

    public double StartTime { get { return targetHitTimeDsp - animateInTime; } }
    /// <summary>
    /// The integer cast depends on the VisualState numbering, so reordering the enum changes this
    /// test.
    /// </summary>
    public bool Started { get { return (int) state >= -1; } }
    public Color baseColor = Color.white;
    public Color popColor = Color.white;
    public Color failColor = Color.white;

    public void Start() {
        Reset();
    }

    public void Reset() {
        state = VisualState.None;
        passedHitTime = false;
        executed = false;
        prompt.SetActive(false);
        effect.SetActive(false);

        // Each beat gets a different random seed so the particles look different from one another.
        hit.randomSeed = UnityEngine.Random.Range(-100f, 100f);
        hit.success = donutGlow.success = 0;
        hit.baseColor = baseColor;
        hit.popColor = popColor;
        hit.failColor = failColor;
        stringAnim.failColor = failColor;
        donutGlow.baseColor = baseColor;
        donutGlow.popColor = popColor;
        donutGlow.failColor = failColor;

        switch (faceButton) {
        case FaceButton.North:
            promptImage.sprite = spriteNorth;
            actionName = "MGPressTriangle";
            break;
        case FaceButton.East:
            promptImage.sprite = spriteEast;
            actionName = "MGPressCircle";
            break;
        case FaceButton.South:
            promptImage.sprite = spriteSouth;
            actionName = "MGPressCross";
            break;
        case FaceButton.West:
            promptImage.sprite = spriteWest;
            actionName = "MGPressSquare";
            break;
        }
    }

    public void Miss(bool timeout = false) {
        // Every miss plays the miss sound, including timeouts and presses outside the window. The
        // timeout flag itself is not used.
        audioClock.PlayOneShot(missClip, Quantize.None, StackMode.Combine, 0.5f);
        Execute(false);
    }

    public void Hit() {
        Execute(true);
    }

    private void Execute(bool success) {
        // A beat only resolves once. Later presses or timeouts cannot flip the result or invoke
        // OnExecute again.
        if (executed) {
            return;
        }

        executed = true;
        this.success = success ? 1 : 0;
        hit.success = donutGlow.success = this.success;

        executedTime = GameTime.time;
        OnExecute?.Invoke(this, success);
        prompt.SetActive(false);
    }
    
    private void Update() {
        // Pause does not stop audioClock.LooseTimer
        // Need to pause player self-input since buttons can still be pressed
        if (Mgr_PlayState.IsPaused()) {
            return;
        }

        // Do not continue until Start()
        if (audioClock.StartTime <= 0) {
            return;
        }

        double dspTime = audioClock.LooseTimer();
        float time = GameTime.time;

        // Calculate the hit times
        if (targetHitTimeDsp <= 0) {
            // audioClock.GetQuantizedTime() asserts targetHitTimeDsp is positive (all times should hopefully be positive)
            targetHitTimeDsp = audioClock.GetQuantizedTime(measure, beat, sixteenth);

            // If we try to quantize towards a time which isn't happening till the next loop, Unity will lock up.
            if (dspTime >= targetHitTimeDsp) {
                Debug.LogError($"Quantization will fail for {gameObject.name} because its quantized time already happened!");
            }
        }

        // Start once our time has passed
        if (!Started && dspTime >= StartTime) {
            state = VisualState.AnimatingIn;
            prompt.SetActive(true);
            effect.SetActive(true);
        }

        if (Started) {
            // Fade in active for the period between start time and hit time, letting the players know they have to input their action
            if (!executed && focused) {
                // The hit window spans from beforeWindow before the target to holdAtHitTime after
                // it. With the defaults, that is 0.4 s before to 0.3 s after the target.
                bool active = dspTime >= targetHitTimeDsp - beforeWindow && dspTime < targetHitTimeDsp + holdAtHitTime;
                if (debugShowPassIndicator && targetDebug != null) targetDebug.SetActive(active);

                if (rewiredPlayer.GetButtonDown(actionName)) {
                    if (active) {
                        Hit();
                    } else {
                        // An early or late press ends the beat at once as a miss and skips
                        // straight to animating out.
                        Miss();
                        state = VisualState.AnimatingOut;
                        hitTime = GameTime.time;
                    }
                }
            }

            if (state == VisualState.AnimatingIn) {
                if (dspTime < targetHitTimeDsp) {
                    // Animate the particles to move towards the center from spawn to hit time
                    totalFrac = Mathf.Clamp((float) ((dspTime - StartTime) / animateInTime), 0, 1);
                    hit.totalFrac = totalFrac;
                    donutGlow.totalFrac = totalFrac;
                    stringAnim.totalFrac = -1; // Don't auto play these
                } else if (!executed) {
                    // Didn't hit it
                    if (dspTime < targetHitTimeDsp + holdAtHitTime) {
                        // Just hold at the hit position for a bit to give the player a chance to involuntarily hit it
                        hit.randomSeed -= 1;
                    } else {
                        Miss(true);
                        state = VisualState.AnimatingOut;
                        hitTime = GameTime.time;
                    }
                } else {
                    // Rumble and play the hit sound on success
                    if (success == 1) {
                        Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoiceHover);
                        audioClock.PlayOneShot(hitClip, Quantize.None, StackMode.Combine, 0.75f);
                    }

                    state = VisualState.AnimatingOut;
                    hitTime = GameTime.time;
                }
            }

            if (state == VisualState.AnimatingOut && executed) {
                if (debugShowPassIndicator && targetDebug != null) targetDebug.SetActive(false);
                float frac = Mathf.Clamp((time - hitTime) / (float) animateOutTime, 0, 1);
                // The animation continues from 1 to 2 over animateOutTime, using game time rather
                // than DSP time.
                totalFrac = Mathf.Lerp(1, 2, Mathf.InverseLerp(0f, 1f, frac));
                hit.totalFrac = totalFrac;
                donutGlow.totalFrac = totalFrac;
                // The string animation plays only on a miss, running six times faster than the out
                // fraction, so it reaches 1 when totalFrac reaches about 1.17.
                stringAnim.totalFrac = success == 0 ? (totalFrac - 1) * 6 : -1;

                if (frac >= 1) {
                    // The beat destroys itself, so Reset cannot replay it after the out animation
                    // ends.
                    Destroy(gameObject);
                }
            }
        }
    }
}
