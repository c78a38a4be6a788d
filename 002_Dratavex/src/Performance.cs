/*
 * Starts and drives one rhythm minigame performance. StartAudioGameplay schedules the track a
 * short prefetch ahead, aligns AudioClock to that start, then either builds every gameplay part
 * from the beatmap or starts an empty one for recording, and finally initialises the parts and the
 * editor view. PlayFrom restarts the music at a chosen beat for editing, and GetSuccess scores the
 * run across beats, rings and slams.
 */
using System.Linq;
using Dratavex;
using UnityEngine;

public class Performance : MonoBehaviour
{
    public Track Track;
    public AudioSource[] AudioSources = new AudioSource[2];

    public AudioCalibrationData Calibration = new AudioCalibrationData(12);

    [Header("Scene references")]
    public AudioClock AudioClock;
    public Metronome Metronome;
    public GameObject MusicGameplayRoot;
    public BeatCatcher BeatCatcher;
    public ConstellationDrawer ConstellationDrawer;
    public SlamCatcher[] SlamCatchers;
    public MusicVideo MusicVideo;
    public PerformanceEffects PerformanceEffects;
    

    public BeatmapEditorController BeatmapEditorController;
    public BeatmapRecorder BeatmapRecorder;
    public BeatmapRendererSelectable BeatmapRendererSelectable;
    [TextArea(3, 10)]
    public string Markup = "";
    public Beatmap Beatmap;
    public AudioLogger AudioLogger;

    int _flip;
    bool _started;
    public bool DebugMetronome;
    public System.Action OnStartPushplay;
    public System.Action OnStartPlayFrom;
    /// <summary>
    /// Reading truncates the metronome's tempo to a whole number.
    /// </summary>
    public int MetronomeTempo { get => (int)Metronome.bpm; set => Metronome.bpm = value; }

    void Awake()
    {
        // set up musical sound
        for (int i = 0; i < 2; i++)
        {
            // Each source gets its own child object, replacing whatever the array slot held.
            var go = new GameObject($"Source {i+1}");
            go.transform.SetParent(gameObject.transform);
            AudioSources[i] = go.AddComponent<AudioSource>();
        }

        // Parse the markup if it exists
        if (!string.IsNullOrEmpty(Markup))
        {
            // Parsing here lets a beatmap typed into Markup be used when play starts without a
            // LoadMarkupAndStart call.
            Beatmap = BeatmapMarkup.Parse(Markup, false);
        }
    }

    public void LoadMarkupAndStart(string markup)
    {
        // Set the markup and parse it
        Markup = markup;
        Beatmap = BeatmapMarkup.Parse(Markup, false);
        
        // Start audio and gameplay with the parsed beatmap
        StartAudioGameplay();
    }

    #region Game Play
    /// <summary>
    /// Seconds between the start call and the music's first sample.
    /// </summary>
    public double PrefetchTime = 2f; //to give loading time for clips

    public void StartAudioGameplay(bool clearBeatmap = false)
    {
        // The clip and AudioClock both use this same future DSP time, so beat times read from the
        // clock line up with the audio.
        var startDspTime = AudioSettings.dspTime + PrefetchTime;

        AudioClock.StartTime = startDspTime;
        AudioClock.bpm = Track.bpm;
        AudioClock.beatsPerMeasure = Track.beatsPerMeasure;
        AudioClock.enabled = true;

        // set audio sources in motion
        AudioSources[0].clip = Track.clip;
        AudioSources[0].time = 0;
        AudioSources[0].PlayScheduled(startDspTime);

        BeatmapRecorder.RecordingControls = false;

        // With no beatmap, or when asked to clear, play starts on an empty beatmap with recording
        // controls on; otherwise the beatmap is sorted before each part builds from it.
        if(clearBeatmap || Beatmap == null)
        {
            Beatmap = new Beatmap(); // build beatmap from in-editor beat recording
            BeatmapRecorder.RecordingControls = true;
        }
        else
        {
            Beatmap.Sort();
            BeatCatcher.BuildFromBeatmap(Beatmap);
            ConstellationDrawer.BuildFromBeatmap(Beatmap);
            // Placement runs after the build because it positions the rings the build just made.
            ConstellationDrawer.AutoPosition();
            System.Array.ForEach(SlamCatchers, sc => sc.BuildFromBeatmap(Beatmap));
            MusicVideo.BuildFromBeatmap(Beatmap);
        }
        BeatmapRecorder.Beatmap = Beatmap;
        if(BeatmapRecorder.RecordingControls)
        {
            AudioLogger.Log("Init minigame with recording controls on (Left-Shift to disable)");
        }
        else
        {
            AudioLogger.Log("Init minigame with recording controls off (Left-Shift to enable)");
        }

        Metronome.Stop();
        if (DebugMetronome)
        {
            AudioClock.StartMetronome(Metronome);
        }

        Scr_InputMaster.Instance.EnableMap("Minigames", false);
        Mgr_PlayState.Instance.GameState = Mgr_PlayState.GameStates.InMinigame;
        BeatCatcher.Init();
        
        // Init converts ring beat timings through AudioClock, so it runs after the clock's start
        // time is set above.
        ConstellationDrawer.Init();
        System.Array.ForEach(SlamCatchers, sc =>
        {
            sc.Init();
        });
        MusicVideo.Setup();
        InitBeatmapRecorder();
        OnStartPushplay?.Invoke();
    }

    void InitBeatmapRecorder()
    {
        BeatmapRendererSelectable.BeatmapRecorder = BeatmapRecorder;
        BeatmapRendererSelectable.StartMeasure = 1;
        if (BeatmapRendererSelectable.enabled)
        {
            BeatmapRendererSelectable.RenderBeatmap(Beatmap);
            BeatmapRendererSelectable.Render();
        }
    }

    private void PlayFrom(BeatTiming beatTiming)
    {
        if (AudioSources[0].clip == null)
        {
            Debug.Log("No clip to play");
            return;
        }
        AudioSources[0].Stop();
        var measureTime = AudioClock.GetQuantizedTime(beatTiming, true);
        
        
        AudioSources[0].time = (float)measureTime;

        // Only need sub-frame for precision offset
        double startDspTime = AudioSettings.dspTime + 1.0;

        AudioSources[0].PlayScheduled(startDspTime);
        // Backdating the clock by the seek keeps beat times matching the clip: seeking to 12
        // seconds with playback scheduled at D sets StartTime to D minus 12, as if the song had
        // begun 12 seconds before D.
        AudioClock.StartTime = startDspTime - measureTime;
        
        MusicVideo.BuildFromBeatmap(Beatmap); // this is for editing, we're re-playing-from after editing beatmap
        MusicVideo.Setup();
        OnStartPlayFrom?.Invoke();
    }
    
    void OnEnable()
    {
        // Subscriptions are paired with OnDisable, so a disabled performance gets no recorder or
        // editor callbacks.
        BeatmapRecorder.OnBeatRecorded += HandleBeatRecorded;
        BeatmapRendererSelectable.OnPlayFrom += PlayFrom;
    }

    void OnDisable()
    {
        BeatmapRecorder.OnBeatRecorded -= HandleBeatRecorded;
        BeatmapRendererSelectable.OnPlayFrom -= PlayFrom;
    }

    private void HandleBeatRecorded(BeatmapRecorder recorder, BeatmapBeat beat, bool added)
    {
        string recordedString = added ? "recorded" : "removed";
        AudioLogger.Log($"Beat {recordedString}: {beat}");
        if (BeatmapRendererSelectable.enabled)
        {
            BeatmapRendererSelectable.RenderBeatmap(recorder.Beatmap);
        }
    }

    void Update()
    {
        // H toggles the gameplay root and L toggles the log overlay.
        if(Input.GetKeyDown(KeyCode.H))
        {
            MusicGameplayRoot.SetActive(!MusicGameplayRoot.activeSelf);
        }
        if(Input.GetKeyDown(KeyCode.L))
        {
            AudioLogger.gameObject.SetActive(!AudioLogger.gameObject.activeSelf);
        }
    }
    #endregion

    #region Checks

    public bool SongFinished
    {
        // Finished means clip 0's play position has reached the clip length; with no clip it reads
        // false.
        get { return AudioSources[0].clip != null && AudioSources[0].time >= AudioSources[0].clip.length; }
    }

    /// <summary>
    /// Each beat, ring and slam counts once, and the run passes when the share of successes reaches
    /// the threshold, so 9 of 12 (0.75) passes at the default.
    /// </summary>
    public bool GetSuccess(float successFractionThreshold = 0.75f)
    {
        var successes = 0;
        var attempted = 0;
        
        foreach (var beat in BeatCatcher.Beats)
        {
            attempted++;
            if (beat.Success) successes++;
        }

        foreach (var qte in ConstellationDrawer.RingQTEs)
        {
            attempted++;
            if (qte.Success) successes++;
        }

        foreach (var sc in SlamCatchers)
        {
            foreach (var sl in sc.Slams)
            {
                attempted++;
                if (sl.Success) successes++;
            }
        }

        // With nothing attempted this divides 0 by 0, giving NaN, and the comparison below then
        // returns false.
        var attemptedFrac = (float) successes / attempted;
        var passed = attemptedFrac >= successFractionThreshold;
        
        Debug.Log($"SCORE: {successes}/{attempted}");
        Debug.Log($"i.e. {Mathf.Round(attemptedFrac * 100)}%, needing {Mathf.Round(successFractionThreshold * 100)}% to pass");
        Debug.Log($"therefore: {(passed ? "PASS!" : "FAIL!")}");
        return passed;
    }

    #endregion
}
