/*
 * Runs the metronome and, each measure, sets a target on that measure's first beat. Each frame it
 * compares the audio clock's time with the target, shows the offset, and lights the debug image
 * green inside the tightest window. The first press in a measure is graded against five widening
 * windows. If it falls within the widest window it becomes a calibration sample, and once enough
 * samples exist the correction and standard deviation are logged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CalibrationTest : MonoBehaviour
{
    [SerializeField] public AudioCalibrationData calibration = new AudioCalibrationData(12);

    public AudioClock audioClock;
    public AudioTools audioTools;
    public Metronome metronome;
    private Rewired.Player rewiredPlayer;

    public BeatTiming test;

    public TextMeshProUGUI log;

    // debug
    [SerializeField] public Text debugOffset;
    [SerializeField] public UnityEngine.UI.Image debugImage;

    /// <summary>
    /// Stores the game time at construction, so Elapsed reports the seconds since then.
    /// </summary>
    public class StateTime
    {
        private float _startTime;
        public StateTime()
        {
            _startTime = GameTime.time;
        }

        public float Elapsed
        {
            get
            {
                return GameTime.time - _startTime;
            }
        }


    }

    private StateTime stateTime;
    private BeatTiming activeHit;

    private int measure;
    private double targetHitTime;
    private double? executedTime;

    private void Start()
    {
        SetupRewired();
        stateTime = new StateTime();

        audioClock.StartMetronome(metronome);
        measure = 1;
        targetHitTime = audioClock.GetQuantizedTime(measure, 1, 1, false);
    }

    #region Timing window statics

    /// <summary>
    /// Five symmetric hit windows in seconds, each three times a base value: W1 is 0.0225 and W5 is
    /// 0.18.
    /// </summary>
    public static class Window
    {
        public static readonly double W1 = 3 * 0.0075;
        public static readonly double W2 = 3 * 0.0150;
        public static readonly double W3 = 3 * 0.0300;
        public static readonly double W4 = 3 * 0.0450;
        public static readonly double W5 = 3 * 0.0600;

        /// <summary>
        /// Taking the absolute value treats early and late presses alike, so an offset of -0.02 is
        /// inside W1.
        /// </summary>
        public static bool InWindow(double offset, double window)
        {
            return System.Math.Abs(offset) <= window;
        }
    }

    #endregion

    private void Update()
    {

        double realtime = audioClock.LooseTimer();

        // run on measures
        if(realtime >= targetHitTime + audioClock.BeatLength * 2 )
        {
            executedTime = null;
            measure += 1;
            targetHitTime = audioClock.GetQuantizedTime(measure, 1, 1, false);
        }

        // A negative offset means the press came before the target.
        double offsetInSeconds = realtime - targetHitTime;

        debugOffset.text = string.Format("{0:F3}\n{1:F3}", targetHitTime, offsetInSeconds);

        if (Window.InWindow(offsetInSeconds, Window.W1))
            debugImage.color = Color.green;
        else
            debugImage.color = Color.black;

        bool downPress = rewiredPlayer.GetButtonDown("MGPressCross");
        

        // executedTime lets only the first press in each measure be graded.
        if (!executedTime.HasValue && downPress)
        {
            executedTime = realtime;

            // analyze hit timing
            if (Window.InWindow(offsetInSeconds, Window.W1)) Debug.Log("Great");
            else if (Window.InWindow(offsetInSeconds, Window.W2)) Debug.Log("Good");
            else if (Window.InWindow(offsetInSeconds, Window.W3)) Debug.Log("OK");
            else if (Window.InWindow(offsetInSeconds, Window.W4)) Debug.Log("Bad");
            else if (Window.InWindow(offsetInSeconds, Window.W5)) Debug.Log("Poor");
            else Debug.Log("Miss");

            // update the calibration samples
            if (Window.InWindow(offsetInSeconds, Window.W5))
            {
                bool corrected = calibration.AddSample(offsetInSeconds);
                if (calibration.SufficientSamples)
                {
                    Debug.Log(string.Format("Corrected: {0}, correction: {1}, standard deviation: {2}",
                                              corrected,
                                              calibration.Correction,
                                              calibration.StandardDeviation));
                }
            }

        }
    }

    private void SetupRewired()
    {
        // The Minigames map is enabled before button reads begin on player 0.
        Scr_InputMaster.Instance.EnableMap("Minigames", false);
        rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
    }
}
