/*
 * Plays a looping track scheduled on the DSP clock and runs a sequence of ring QTEs against it.
 * Start schedules the audio, gives QTE i the beat index QTETweaks.beat + i, and sorts the QTEs by
 * time so that array order is hit order. Update reschedules the whole set four measures later once
 * the fifth QTE has passed and steps every QTE whose start time has come. It also grades a cross
 * press against the focused QTE only, pops any QTE left unpressed past its late window as a miss,
 * and moves focus on when the focused one is popped.
 */
using System;
using System.Collections.Generic;
using Dratavex;
using GalmeTor;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class ConstellationTest : MonoBehaviour
{
    public AudioCalibrationData calibration = new AudioCalibrationData(12);
    public AudioClock audioClock;
    public Metronome metronome;
    public bool debugMetronome = true;
    
    private Player rewiredPlayer;
    
    public TMPro.TextMeshProUGUI log;
    public Text debugOffset;

    private readonly List<string> _logLines = new List<string>();

    /// <summary>
    /// Errors go to Debug.LogError; the on-screen text keeps only the newest six lines.
    /// </summary>
    void Log(object message, bool onScreen = true, bool error = false)
    {
        if (error)
        {
            Debug.LogError(message);
        }
        else
        {
            Debug.Log(message);
        }

        if (onScreen)
        {
            _logLines.Add(message.ToString());
            log.text = string.Join("\n", _logLines.TakeLast(6));
        }
    }

    public class StateTime
    {
        private float _startTime;
        public float Elapsed => GameTime.time - _startTime;

        public StateTime()
        {
            _startTime = GameTime.time;
        }
    }
    
    public RingQTE[] RingQTEs;
    public Track track;
    
    private AudioSource[] stitchSources = new AudioSource[2];
    private int flip = 0;
    private int loopCount = 0;
    
    void Start()
    {
        SetupRewired();

        for (int i = 1; i <= 2; i++)
        {
            GameObject stitchObject = new GameObject($"Source {i}");
            stitchObject.transform.SetParent(this.gameObject.transform);
            stitchSources[i - 1] = stitchObject.AddComponent<AudioSource>();
        }

        // Scheduling two seconds ahead on the DSP clock lets the clip start exactly at the clock's
        // StartTime, so beat times line up with the audio.
        int delay = 2;
        double dsp = AudioSettings.dspTime + delay;

        audioClock.StartTime = dsp;
        audioClock.bpm = track.bpm;
        audioClock.beatsPerMeasure = track.beatsPerMeasure;

        stitchSources[0].clip = track.clip;
        stitchSources[0].PlayScheduled(dsp);
        stitchSources[0].loop = true;
        
        if(debugMetronome) 
            audioClock.StartMetronome(metronome);
        
        for (int i = 0; i < RingQTEs.Length; i++)
        {
            var qte = RingQTEs[i];
            qte.gameObject.SetActive(false);
            qte.BeatTiming.measure = QTETweaks.measure + loopCount * 4;
            qte.BeatTiming.beat = QTETweaks.beat + i;
            qte.BeatTiming.sixteenth = 1;
            qte.BeatTimeDsp = qte.BeatTiming.AsDspTime(audioClock);
        }

        // After sorting, focus index 0 is the earliest QTE.
        Array.Sort(RingQTEs, (a, b) => a.BeatTimeDsp.CompareTo(b.BeatTimeDsp));
    }

    private int focused = 0;
    void Update()
    {
        double loose = audioClock.LooseTimer();

        // Index 4 is the fifth QTE in time order. One second after it, every QTE is reset and
        // rescheduled, with each loop adding 4 to every measure; for example, loopCount 1 shifts
        // them all by four measures.
        if (loose > RingQTEs[4].BeatTimeDsp + 1)
        {
            Debug.Log("reset loop");
            focused = 0;
            loopCount++;
            for (int i = 0; i < RingQTEs.Length; i++)
            {
                var ringQTE = RingQTEs[i];
                ringQTE.Reset();
                ringQTE.BeatTiming.measure = QTETweaks.measure + loopCount * 4;
                ringQTE.BeatTiming.beat = QTETweaks.beat + i;
                ringQTE.BeatTiming.sixteenth = 1;
                ringQTE.BeatTimeDsp = ringQTE.BeatTiming.AsDspTime(audioClock);
            }
        }
        foreach (var qte in RingQTEs)
        {
            if (loose >= qte.StartTime)
            {
                qte.gameObject.SetActive(true);
                qte.Step(loose);
            }
        }

        bool crossPressed = rewiredPlayer.GetButtonDown("MGPressCross");
        // Presses are only ever matched against the focused QTE.
        RingQTE ringQte = RingQTEs[focused];
        
        if (crossPressed && !ringQte.Popped)
        {
            double offset = loose - ringQte.BeatTimeDsp;
            string offsetString = offset >= 0 ? $"+{offset:F3}" : $"{offset:F3}";
            offsetString = $"[QTE {focused + 1}] {offsetString}";
            
            // Presses outside W_IGNORE_PAST are dropped without popping, so the QTE can still be
            // hit later.
            if (BeatTiming.InWindow(offset, QTETweaks.W_IGNORE_PAST))
            {
                // Pop is told whether the press fell inside W5, the widest graded window.
                bool halfBeat = BeatTiming.InWindow(offset, QTETweaks.W5);
                ringQte.Pop(halfBeat);

                if (BeatTiming.InWindow(offset, QTETweaks.W1))
                {
                    Log($"{offsetString} Perfect");
                }
                else if (BeatTiming.InWindow(offset, QTETweaks.W2))
                {
                    Log($"{offsetString} Good");
                }
                else if (BeatTiming.InWindow(offset, QTETweaks.W3))
                {
                    Log($"{offsetString} OK");
                }
                else if (BeatTiming.InWindow(offset, QTETweaks.W4))
                {
                    Log($"{offsetString} Poor");
                }
                else if (BeatTiming.InWindow(offset, QTETweaks.W5))
                {
                    Log($"{offsetString} Barely");
                }
                else
                {
                    Log($"{offsetString} Miss!");
                }
            }
            else
            {
                Log($"{offsetString} hit ignored, way out of range.");
            }
        }

        for (var i = 0; i < RingQTEs.Length; i++)
        {
            RingQTE qte = RingQTEs[i];
            // Any QTE still unpopped once W5 has passed after its time is popped as a miss. One
            // that is not focused could never have received the press, which is why the warning is
            // logged.
            if (!qte.Popped && loose > qte.BeatTimeDsp + QTETweaks.W5)
            {
                qte.Pop(false);
                Log($"[QTE {i + 1}] Miss! (no press)");

                if (i != focused)
                {
                    Log($"[QTE {i + 1}] Warning: missed QTE was not focused / impossible to hit!", error:true);
                }
            }
        }

        if (ringQte.Popped)
        {
            // Focus wraps back to 0 after the last QTE, in step with the loop reset.
            focused = (focused + 1) % RingQTEs.Length;
        }
    }
    
    void SetupRewired()
    {
        Scr_InputMaster.Instance.EnableMap("Minigames", false);
        rewiredPlayer = ReInput.players.GetPlayer(0);
    }
}
