using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tempo clock on DSP time that counts measure.beat.sixteenth, raises callbacks and plays quantized
/// one-shots.
/// </summary>
public class AudioClock : MonoBehaviour
{
    public AudioSource oneShotSource;
    public AudioClip[] uiClips;
    private int noteIndex;
    
    public float bpm = 120f;
    public Metronome Metronome;
    public bool RunMetronone;
    public int beatsPerMeasure = 4;

    private double _startTime = -1;
    private double _nextTick = -1;

    private double _looseTimer = 0;

    public Action<AudioClock> OnSixteenth;
    public Action<AudioClock> OnBeat;
    public Action<AudioClock> OnMeasure;

    public bool Started
    {
        get
        {
            // A start time in the future counts as not started, so scheduled starts wait until DSP
            // time reaches them.
            return _startTime >= 0 && AudioSettings.dspTime >= _startTime;
        }
    }

    // startTime in DSP time
    public double StartTime
    {
        get
        {
            return _startTime;
        }
        set
        {
            _startTime = value;
            if (Started)
            {
                // Reassigning the start mid-run rebuilds the count from elapsed sixteenths and
                // aims the next tick at the following sixteenth, so callbacks do not replay the
                // elapsed ticks.
                BeatCount = LastBeatFromTime(AudioSettings.dspTime).Clone();
                _nextTick = GetQuantizedTime(BeatCount.measure, BeatCount.beat, BeatCount.sixteenth + 1, false);
                Debug.Log("BeatCount: " + BeatCount);
            }
            else
            {
                _nextTick = -1;
                BeatCount.Reset();
            }
        }
    }

    public BeatTiming BeatCount { get; private set; } = new BeatTiming(1, 1, 1);
    public BeatTiming LoopAfter = new BeatTiming(1, 1, 1);

    public List<ScheduledOneShot> scheduledOneShots = new List<ScheduledOneShot>();
    public bool sequentialUiFx = true;
    public int offsetLimit = 1;
    public StackMode uiStackMode = StackMode.Offset;

    // For figuring out the absolute time delta on our own since AudioClock.dspTime
    // can be reset mid-frame. See Edge-case: DSP Reset.
    // http://answers.unity.com/answers/1231410/view.html
    private double lastDspTime = -1;
    private int lastSyncFrame = -1;

    void SyncLooseTimer()
    {
        // While paused the timer freezes, so scheduled sounds and ticks wait too.
        if (Mgr_PlayState.IsPaused())
        {
            return;
        }

        var dspTime = AudioSettings.dspTime;
        // When DSP time has not advanced since the last call, the timer is stepped by unscaled
        // frame time, and only once per frame, since it is called several times per frame.
        if (dspTime != lastDspTime)
        {
            // Edge-case: DSP Reset
            // ---------------------
            // If dspTime has changed, there is no need to guess the time delta.
            // Simply sync looseTimer to dspTime. If dspTime is reset mid-frame
            // (i.e. within the same Update loop) reseting looseTimer to dspTime
            // prevents looseTimer from drifting like it would if we just relied
            // on the frame-guessing algorithm below.

            _looseTimer = dspTime;
        }
        else if (lastSyncFrame != Time.frameCount)
        {
            _looseTimer += Time.unscaledDeltaTime;
        }

        lastSyncFrame = Time.frameCount;
        lastDspTime = dspTime;
        
    }

    // Goes along with a metronome

    // Time Logic

    public double LooseTimer()
    {
        SyncLooseTimer();
        return _looseTimer;
    }

    public double NowDSP => LooseTimer();

    // Functions

    void Awake()
    {
        Debug.Log("[AudioClock] Awake, startTime set.");
        _looseTimer = _startTime = AudioSettings.dspTime;
    }

    void Start()
    {
        if (RunMetronone && Metronome != null)
        {
            Metronome.bpm = bpm;
            Metronome.signatureHi = beatsPerMeasure;
            Metronome.signatureLo = 4;
            Metronome.Run(_startTime);
        }
    }

    public void StartMetronome(Metronome metronome)
    {
        Debug.Log("starting metronome");
        metronome.bpm = bpm;
        metronome.signatureHi = beatsPerMeasure;
        metronome.signatureLo = 4;
        metronome.Run(_startTime);
    }

    // Update is called once per frame
    void Update()
    {
        var now = LooseTimer();

        UpdateTiming();

        for (int i = 0; i < scheduledOneShots.Count; i++)
        {
            var item = scheduledOneShots[i];

            // Items are marked and removed after the loop, because removing during the index loop
            // would skip entries.
            if (item.time <= now)
            {
                oneShotSource.PlayOneShot(item.clip, item.level);
                item.disposed = true;
                scheduledOneShots[i] = item;
            }
        }

        scheduledOneShots.RemoveAll(item => item.disposed);
    }

    /// <summary>
    /// Checks if LoopAfter has been reached and restarts audio clock if needed
    /// Updates the BeatCount (measure/beat/sixteenth count)
    /// </summary>
    void UpdateTiming()
    {
        var now = LooseTimer();

        // Break early if not running
        if (!Started) return;

        // Loop every LoopAfter beats
        if (LoopAfter.measure != 1 || LoopAfter.beat != 1 || LoopAfter.sixteenth != 1)
        {
            var loopAfterTime = GetQuantizedTime(LoopAfter, false);

            if (now >= loopAfterTime)
            {
                StartTime = loopAfterTime;
                _nextTick = -1;
                BeatCount.Reset();
            }
        }

        // This is one sixteenth, not one beat; the clock ticks once per sixteenth.
        var beatLength = SixteenthLength;
        // Every beat holds 4 sixteenths, matching the sixteenth length used for timing.
        var sixteenthsPerBeat = 4;

        var justStarted = false;
        if (_nextTick == -1)
        {
            _nextTick = _startTime;
            justStarted = true;
        }

        if (now >= _nextTick)
        {
            var actionsToInvoke = new List<Action<AudioClock>>();
            if (justStarted)
            {
                // The first tick fires all three callbacks, because 1.1.1 starts a sixteenth, a
                // beat and a measure at once.
                actionsToInvoke = new List<Action<AudioClock>>() { OnSixteenth, OnBeat, OnMeasure };
            }
            else
            {
                BeatCount.sixteenth++;
                actionsToInvoke.Add(OnSixteenth);

                if (BeatCount.sixteenth > sixteenthsPerBeat)
                {
                    BeatCount.sixteenth = 1;
                    BeatCount.beat++;

                    actionsToInvoke.Add(OnBeat);

                    if (BeatCount.beat > beatsPerMeasure)
                    {
                        BeatCount.beat = 1;
                        BeatCount.measure++;

                        actionsToInvoke.Add(OnMeasure);
			        }
                }
            }

            // trigger the subscribed callbacks
            actionsToInvoke.ForEach(action =>

            {
                if (action != null)
                {
                    action(this);
                }
            });


            // At most one tick is handled per frame; if a frame overshoots several sixteenths, the
            // count catches up over the next frames.
            _nextTick += beatLength; // add to counter for next check on beats
        }

    }

    public void PlayUiFx(int from, int to, float level = 1)
    {
        AudioClip clip;

        if (sequentialUiFx)
        {
            clip = uiClips[noteIndex];
        }
        else
        {
            clip = uiClips[UnityEngine.Random.Range(0, uiClips.Length)];
        }

        var stackMode = uiStackMode;

        // UI effects always wait for the next beat; from and to are not used.
        var played = PlayOneShot(clip, Quantize.NextBeat, stackMode, level);

        // update notecount only if we've played a sound
        if (played && sequentialUiFx)
        {
            // The next note is only taken when the sound was actually scheduled, so rejected
            // stacks do not skip notes.
            noteIndex = (noteIndex + 1) % (uiClips.Length);
        }
    } 

    /// <summary>
    /// Parses "m.b.s" into three ints, filling missing parts with 1, e.g. "3.2" gives {3,2,1}.
    /// Returns null on empty or non-numeric input. The range check does not cover the measure.
    /// </summary>
    public static int[] ParseBeatTiming(string s, bool validateRange = false)
    {
        if (string.IsNullOrEmpty(s))
        {
            return null;
        }

        var parts = s.Split(new char[] { '.' }, 3);
        var intArray = new[] { 1, 1, 1 };

        for (int i = 0; i < parts.Length; i++)
        {
            int intPart;
            if (!int.TryParse(parts[i], out intPart))
            {
                return null;
            }
            intArray[i] = intPart;
        }

        if (validateRange)
        {
            if (intArray[1] < 1 || intArray[1] > 4)
            {
                return null; // beat must be 1..4
            }

            if (intArray[2] < 1 || intArray[2] > 4)
            {
                return null; // sixteenth must be 1..4
            }
        }

        return intArray;
    }

    // Time utility functions

    public static double GetBeatLength(double bpm)
    {
        return 60.0 / bpm;
    }

    public double BeatLength
    {
        get
        {
            return GetBeatLength(bpm);
        }
    }

    public double MeasureLength
    {
        get
        {
            return (BeatLength * beatsPerMeasure);
        }
    }

    public double SixteenthLength
    {
        get
        {
            // A beat is split into 4 sixteenths whatever the meter: 120 bpm gives 0.5 s per beat,
            // so 0.125 s per sixteenth.
            return (BeatLength / 4.0);
        }
    }

    public double GetQuantizedTime(BeatTiming beatTiming, bool fromZero = false)
    {
        return GetQuantizedTime(beatTiming.measure, beatTiming.beat, beatTiming.sixteenth, fromZero);
    }

    public double GetQuantizedTime(int measure, int beat, int sixteenth, bool fromZero = false)
    {
        // All positions are 1-based: 2.1.3 at 120 bpm in 4/4 is start + 2 + 0 + 0.25 s.
        return (fromZero ? 0 : _startTime) +
            ((measure - 1) * MeasureLength) +
            ((beat - 1) * BeatLength) +
            ((sixteenth - 1) * SixteenthLength);
    }

    public BeatTiming NearestBeatFromTime(double dspTime)
    {
        var beatCount = (int)System.Math.Round((dspTime - _startTime) / SixteenthLength);

        // Returns the total sixteenths as an un-normalized sixteenth count; the extra flag is
        // assumed to make BeatTiming carry it into beats and measures.
        return new BeatTiming(1, 1, beatCount + 1, true);
    }

    public BeatTiming LastBeatFromTime(double dspTime)
    {
        var beatCount = (int)Math.Floor((dspTime - _startTime) / SixteenthLength);

        return new BeatTiming(1, 1, beatCount + 1, true);
    }

    // method for audiosnap to return to gameobject to play next clip on beat

    public double QuantizeTo(Quantize quantize, double delay = 0, double division = 1)
    {
        var now = LooseTimer() + delay;
        double interval;
        bool round;

        switch (quantize)
        {
            case Quantize.None:
                return now;

            case Quantize.NextSixteenth:
                interval = SixteenthLength;
                round = false;
                break;

            case Quantize.NextBeat:
                interval = BeatLength;
                round = false;
                break;

            case Quantize.NextMeasure:
                interval = MeasureLength;
                round = false;
                break;

            case Quantize.ClosestSixteenth:
                interval = SixteenthLength;
                round = true;
                break;

            case Quantize.ClosestBeat:
                interval = BeatLength;
                round = true;
                break;

            case Quantize.ClosestMeasure:
                interval = MeasureLength;
                round = true;
                break;

            default:
                Debug.LogError("Unhandled quantize type: " + quantize);
                return now;
        }

        // Division splits the interval further, e.g. NextBeat with division 2 snaps to half beats.
        interval = interval / division;

        // elapsed time since start of AudioClock (in seconds)
        var elapsed = now - _startTime;

        double quantizedTime;
        if (round)
        {
            // Round to nearest subdivision (i.e. calculate multiplier, round it and
            // use it to set quantized time)
            quantizedTime = System.Math.Round(elapsed / interval) * interval;
        }
        else
        {
            // Round up to next subdivision
            quantizedTime = System.Math.Ceiling(elapsed / interval) * interval;
        }

        return _startTime + quantizedTime;
    }

    // play a clip on a source (the one-shot source by default) at a DSP time
    public void Schedule(AudioClip clip, double dspTime, float volume = 1f, float pitch = 1f, AudioSource audioSource = null)
    {
        if (audioSource == null) audioSource = oneShotSource;
        audioSource.clip = clip;
        audioSource.volume = volume;
        audioSource.pitch = pitch;
        audioSource.PlayScheduled(dspTime);
    }

    // play a one shot, scheduled when quantized or delayed

    public bool PlayOneShot(AudioClip clip, Quantize quantize, StackMode stackMode = StackMode.Combine, float level = 1, double delay = 0, double division = 1)
    {
        // Fast path for non-quantized playback
        if (quantize == Quantize.None && delay <= 0)
        {
            oneShotSource.PlayOneShot(clip, level);
            return true;
        }

        // Quantized playback logic
        var scheduledOneShot = new ScheduledOneShot();
        scheduledOneShot.clip = clip;
        scheduledOneShot.level = level;



        var now = LooseTimer();

        if (quantize == Quantize.None)
        {
            // Not using quantize, just apply the delay
            scheduledOneShot.time = now + delay;
            scheduledOneShots.Add(scheduledOneShot);
            return true;
        }

        scheduledOneShot.time = QuantizeTo(quantize, delay, division);

        // Determine item's time / stack mode
        switch (stackMode)
        {
            case StackMode.FirstOnly:
                // Iterate to see if an item already exists here

                foreach (var item in scheduledOneShots)
                {
                    // Conflicts are found by exact double equality, which works because every time
                    // comes from the same grid formula.
                    if (scheduledOneShot.time == item.time)
                    {
                        // Conflicting item already exists. Don't add scheduled item. 
                        // AudioClock.Update will pick it up once its time passes.
                        return false;

                    }
                }

                goto case StackMode.Combine;

            case StackMode.LastOnly:
                // Iterate to see if an item already exists here

                foreach (var item in scheduledOneShots)
                {
                    if (scheduledOneShot.time == item.time)
                    {
                        // Conflicting item already exists. Remove it, 
                        // but don't stop it from playing.
                        scheduledOneShots.Remove(item);
                        goto default;
                    }
                }

                goto case StackMode.Combine;

            case StackMode.Offset:
                // Offset moves a clashing sound forward a whole beat at a time, even if it was
                // quantized to a sixteenth or a measure. offsetLimit -1 means try without limit.
                var quantizeInterval = BeatLength;

                // Attempt to resolve time conflicts by trying to find an offset
                bool conflictFound;
                var offsetCount = 0;

                do
                {
                    conflictFound = false;

                    foreach (var item in scheduledOneShots)
                    {
                        if (scheduledOneShot.time == item.time)
                        {
                            // Conflict found! OneShot cannot be added
                            conflictFound = true;
                            break;
                        }
                    }

                    // If no conflict is found, the OneShot needs to be added. Break out.
                    if (!conflictFound) goto default;

                    // Conflict is found, try a new offset
                    scheduledOneShot.time += quantizeInterval;
                    offsetCount++;
                }
                while (offsetCount <= offsetLimit || offsetLimit == -1);

                return false;

            case StackMode.Combine:

            default:
                scheduledOneShots.Add(scheduledOneShot);
                return true;
        }
    }
}
