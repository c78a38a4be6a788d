/*
 * Schedules a track on the DSP clock and drives the beatmap-based gameplay components from it.
 * Awake creates two child audio sources and, if Markup is set, parses it into the Beatmap.
 * StartAudioGameplay configures the clock and schedules the track. It then either starts an empty
 * beatmap, with recording controls on when beatmapping is enabled, or sorts the existing beatmap
 * and builds the catchers, constellation and music video from it. Update invokes OnFinish once,
 * after the clock's measure count passes 28.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class E101Performance : MonoBehaviour
{
    public bool BeatmappingEnabled = true;

    public bool debugMetronome = true;

    private AudioSource[] stitchSources = new AudioSource[2];

    public Track[] BetaTrackOptions;
    public AudioClock AudioClock;
    public Metronome Metronome;
    public AudioCalibrationData Calibration = new AudioCalibrationData(12);
    public Track Track;
    /// <summary>
    /// Seconds between scheduling and playback, so the track and the clock's StartTime share one
    /// exact DSP time.
    /// </summary>
    public double PrefetchTime = 2.0;
    private int flip = 0;
    public BeatCatcher BeatCatcher;
    public ConstellationDrawer ConstellationDrawer;
    public SlamCatcher[] SlamCatchers;
    public MusicVideo MusicVideo;
    public BeatmapRecorder BeatmapRecorder;
    public Beatmap Beatmap;
    public AudioLogger AudioLogger;

    [TextArea(3, 10)]
    public string Markup = "";

    private bool _started;
    private bool _finished;

    public Action OnFinish;

    private void Awake()
    {
        for (int i = 0; i < 2; i++)
        {
            var go = new GameObject($"Source {i + 1}");
            go.transform.SetParent(this.gameObject.transform);
            stitchSources[i] = go.AddComponent<AudioSource>();
        }
        
        if (!string.IsNullOrEmpty(Markup))
        {
            // Parsed in Awake, so the markup replaces any serialized Beatmap before
            // StartAudioGameplay runs.
            Beatmap = BeatmapMarkup.Parse(Markup);
        }
    }
    
    public void StartAudioGameplay(bool clearBeatmap = false)
    {
        var trackOne = Track;

        var firstTime = AudioSettings.dspTime + PrefetchTime;

        this.AudioClock.StartTime = firstTime;
        this.AudioClock.bpm = trackOne.bpm;
        this.AudioClock.beatsPerMeasure = trackOne.beatsPerMeasure;

        this.stitchSources[0].clip = trackOne.clip;
        this.stitchSources[0].PlayScheduled(firstTime);

        // BeatmappingEnabled is forced off without a recorder, so later checks of the flag also
        // imply a recorder exists.
        if (BeatmapRecorder == null)
        {
            // If recording controls not attached, we're not recording
            BeatmappingEnabled = false;
        }
        
        if (BeatmapRecorder != null)
        {
            // Default this to false. We don't want to be able to enter recording mode in builds
            this.BeatmapRecorder.RecordingControls = false;
        }
        
        if (!BeatmappingEnabled && BeatmapRecorder != null)
        {
            // If beatmapping has been disabled, there's no sense in hanging around on the 
            // just in case chance that we will. Destroy it in the hopes that it can clean
            // up expensive resources
            this.BeatmapRecorder.enabled = false;
            this.BeatmapRecorder.gameObject.SetActive(false);
        }

        // Recording controls are turned on only when a fresh, empty beatmap is created and
        // beatmapping is enabled.
        if (clearBeatmap || Beatmap == null)
        {
            Beatmap = new Beatmap();
            if (BeatmappingEnabled && BeatmapRecorder != null)
            {
                this.BeatmapRecorder.RecordingControls = true;
            }
        }
        else
        {
            // Sorted before any component builds from it.
            this.Beatmap.Sort();
            this.BeatCatcher.BuildFromBeatmap(this.Beatmap);
            this.ConstellationDrawer.BuildFromBeatmap(this.Beatmap);
            this.ConstellationDrawer.AutoPosition();
            Array.ForEach(SlamCatchers, (sc) => sc.BuildFromBeatmap(this.Beatmap));
            this.MusicVideo.BuildFromBeatmap(this.Beatmap);
        }

        if (BeatmapRecorder != null)
        {
            // The recorder receives the same Beatmap object the components were built from.
            this.BeatmapRecorder.Beatmap = this.Beatmap;
        }
        if (BeatmappingEnabled)
        {
            if (this.BeatmapRecorder.RecordingControls)
            {
                AudioLogger.Log("Init minigame with recording controls on (Left-Shift to disable)", true);
            }
            else
            {
                AudioLogger.Log("Init minigame with recording controls off (Left-Shift to enable)", true);
            }
        }

        // Stopped before the optional restart, so calling this again does not leave an earlier run
        // going.
        Metronome.Stop();

        if (debugMetronome)
        {
            this.AudioClock.StartMetronome(Metronome);
        }

        this.BeatCatcher.Init();
        this.ConstellationDrawer.Init(false);
        Array.ForEach(SlamCatchers, (sc) => sc.Init());
        this.MusicVideo.Setup();
    }
    
    

    /// <summary>
    /// Seeks the clip to the quantized time and schedules it one second ahead. It then sets the
    /// clock's StartTime back by the seek offset, so clock time at playback matches the seek point.
    /// For example, with dspTime 100 and a 30 s seek, playback starts at 101 and StartTime becomes
    /// 71.
    /// </summary>
    private void PlayFrom(BeatTiming beatTiming)
    {
        if (stitchSources[0].clip == null)
        {
            Debug.Log("No clip to play");
            return;
        }

        stitchSources[0].Stop();
        var time = this.AudioClock.GetQuantizedTime(beatTiming, true);
        stitchSources[0].time = (float)time;

        var softTime = AudioSettings.dspTime + 1;
        stitchSources[0].PlayScheduled(softTime);
        this.AudioClock.StartTime = softTime - time;
        this.MusicVideo.BuildFromBeatmap(this.Beatmap);
        this.MusicVideo.Setup();
    }

    private void OnEnable()
    {
        // Subscribes under the same condition OnDisable uses to unsubscribe.
        if (BeatmappingEnabled && BeatmapRecorder != null)
        {
            this.BeatmapRecorder.OnBeatRecorded += HandleBeatRecorded;
        }
    }

    private void OnDisable()
    {
        if (BeatmappingEnabled && BeatmapRecorder != null)
        {
            this.BeatmapRecorder.OnBeatRecorded -= HandleBeatRecorded;
        }
    }

    // Beatmap logging
    private void HandleBeatRecorded(BeatmapRecorder recorder, BeatmapBeat beat, bool added)
    {
        var verb = added ? "recorded" : "removed";
        AudioLogger.Log($"Beat {verb}: {beat}", true);
    }
    
    public void Update()
    {
        // _finished makes this fire once, the first frame the clock reports a measure above 28.
        if (!_started && !_finished && AudioClock.BeatCount.measure > 28)
        {
            Debug.Log($"Finished at count: {AudioClock.BeatCount}");
            _finished = true;
            OnFinish?.Invoke();
        }
    }
}
