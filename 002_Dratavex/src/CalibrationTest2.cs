/*
 * Runs a repeating rhythm-timing test with a shrinking ring prompt. Start begins the metronome and
 * targets measure 2. Each Update reads the audio clock and moves on to the next measure two beats
 * after the target has passed. It also shrinks the ring toward the target time, and on the first
 * cross press it grades the offset against nested windows and logs the result. The Tweaks statics
 * are pushed onto the ring every frame.
 */
using System;
using System.Collections.Generic;
using GalmeTor;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class CalibrationTest2 : MonoBehaviour
{
    public AudioCalibrationData calibration = new AudioCalibrationData(12);
    public AudioClock audioClock;
    public Metronome metronome;
    
    private Player rewiredPlayer;
    
    public BeatTiming test;

    public TMPro.TextMeshProUGUI log;
    public Text debugOffset;

    private readonly List<string> _logLines = new List<string>();

    /// <summary>
    /// Logs to the console and, when onScreen is set, shows only the newest six lines in the
    /// on-screen text.
    /// </summary>
    void Log(object message, bool onScreen = true)
    {
        Debug.Log(message);
        if (onScreen)
        {
            _logLines.Add(message.ToString());
            log.text = string.Join("\n", _logLines.TakeLast(6));
        }
    }

    private StateTime stateTime;

    public class StateTime
    {
        private float _startTime;
        public float Elapsed => GameTime.time - _startTime;

        public StateTime()
        {
            _startTime = GameTime.time;
        }
    }

    private BeatTiming activeHit;
    private int measure;
    private double targetHitTime;
    
    [Header("Ring QTE")]
    public GameObject RingQTE;
    public CircleMeter Ring;
    public Animator ExplodeAnimator;
    public Animator ParticleAnimator;
    public Image PromptBackground;
    public Image PromptButtons;
    
    /// <summary>
    /// Static tuning values. W1 to W5 are half-widths in seconds around the target, from tightest
    /// to loosest.
    /// </summary>
    public class Tweaks
    {
        /* For now, gets assigned on start */
        [Header("Ring QTE")]
        public static Color ringColor;

        public static double W1 = 0.0225;
        public static double W2 = 0.045;
        public static double W3 = 0.09;
        public static double W4 = 0.135;
        [Range(0.0225f, 0.6f)]
        public static float W5 = 0.18f;
        
        [Range(0f, 20f)]
        public static float stroke = 10;
        [Range(1f, 8f)]
        public static float animateInTime = 3.66667f;
        [Range(100f, 1500f)]
        public static float startRadius = 830;
        [Range(100f, 1500f)]
        public static float endRadius = 200;

        public static double endTimeOffset = 0.00f;

        public static bool InWindow(double offset, double window)
        {
            return Math.Abs(offset) <= window;
        }
    }

    /// <summary>
    /// Time of the press for the current target; null means the player can still press.
    /// </summary>
    double? executedTime;
    
    void Start()
    {
        SetupRewired();

        stateTime = new StateTime();

        audioClock.StartMetronome(metronome);
        this.measure = 2;
        targetHitTime = audioClock.GetQuantizedTime(this.measure, 1, 1);
        
        // Seeds the tweak colour from the ring, so ApplyDebug leaves the ring's colour unchanged
        // until the static is edited.
        Tweaks.ringColor = Ring.OutlineColor;
    }

    void ApplyDebug()
    {
        if (Ring.OutlineColor != Tweaks.ringColor) Ring.OutlineColor = Tweaks.ringColor;

        Ring.Stroke = Tweaks.stroke;
    }

    void Update()
    {
        double loose = audioClock.LooseTimer();
        
        // Two beats after the target, the round resets: the press is re-armed, the next measure
        // becomes the target, and the prompt is shown again at a random spot.
        if (loose >= targetHitTime + audioClock.BeatLength*2)
        {
            executedTime = null;

            measure++;
            targetHitTime = audioClock.GetQuantizedTime(this.measure, 1, 1);

            PromptBackground.color = new Color(1, 1, 1, 1);
            PromptButtons.color = new Color(1, 1, 1, 1);
            Ring.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            
            RingQTE.GetComponent<RectTransform>().anchoredPosition = new Vector2(UnityEngine.Random.Range(-200, 0), UnityEngine.Random.Range(-300, 300));
        }
        
        // Negative means the press was early, positive means it was late.
        double offset = loose - targetHitTime;
        debugOffset.text = $"{targetHitTime:F3}\n{offset:F3}";

        double ringAnimationBegin = targetHitTime - Tweaks.animateInTime;
        
        if (loose < targetHitTime)
        {
            // The ring starts shrinking animateInTime seconds before the target. With a target of
            // 10.0 and 3.66667 s, at 8.1667 the progress is 0.5 and the radius is 515.
            float ringAnimationProgress = Mathf.Clamp((float) ((loose - ringAnimationBegin) / Tweaks.animateInTime), 0, 1);
            Ring.Radius = Mathf.Lerp(Tweaks.startRadius, Tweaks.endRadius, ringAnimationProgress);
        }
        
        bool crossPressed = rewiredPlayer.GetButtonDown("MGPressCross");
        // Only the first press per target counts.
        if (!executedTime.HasValue && crossPressed)
        {
            executedTime = loose;
            
            PromptBackground.color = new Color(1, 1, 1, 0);
            PromptButtons.color = new Color(1, 1, 1, 0);
            Ring.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            ExplodeAnimator.SetTrigger("play");
            ParticleAnimator.SetTrigger("play");

            string offsetString = offset >= 0 ? $"+{offset:F3}" : $"{offset:F3}";
            // Windows are checked tightest first. An offset of -0.05 fails W1 and W2 and is graded
            // OK, and anything beyond 0.18 is a miss.
            if (Tweaks.InWindow(offset, Tweaks.W1))
            {
                Log($"{offsetString} Perfect");
            }else if (Tweaks.InWindow(offset, Tweaks.W2))
            {
                Log($"{offsetString} Good");
            }else if (Tweaks.InWindow(offset, Tweaks.W3))
            {
                Log($"{offsetString} OK");
            }else if (Tweaks.InWindow(offset, Tweaks.W4))
            {
                Log($"{offsetString} Poor");
            }else if (Tweaks.InWindow(offset, Tweaks.W5))
            {
                Log($"{offsetString} Barely");
            }
            else
            {
                Log($"{offsetString} Miss!");
            }

        }

        ApplyDebug();
    }
    void SetupRewired()
    {
        Scr_InputMaster.Instance.EnableMap("Minigames", false);
        rewiredPlayer = ReInput.players.GetPlayer(0);
    }
}
