/*
 * Runs a four-stage rhythm minigame whose current stage is held in the phase field. BeginGameplay
 * picks the starting stage, and MinigameUpdate sends each frame to that stage's update method. A
 * titlecard plays an intro clip and waits for a button press. A noodling stage plays a camera shot
 * sequence while the intro fades, and ends when a black overlay tween finishes. The performance
 * stage schedules a track on the DSP clock, spawns timed hit prompts and lyrics, then fades out
 * into a reversed outro shot sequence and ends the minigame. HandleHit is shared by every hit
 * prompt; it keeps the score, spotlights and particle speed, and moves focus to the next hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Dratavex;
using TMPro;
using Rewired;
using System.Linq;
using Ink.Runtime;
using Random = UnityEngine.Random;
using Math = System.Math;

public class E101MusicLegacy : Scr_MinigameControl
{
    public enum Phase
    {
        None,
        Titlecard,
        Noodling,
        Performance,
        Finished
    }

    /// <summary>
    /// BeginGameplay treats None the same as Titlecard. Setting Noodling or Performance here skips
    /// the earlier stages, and DebugClean then hides the titlecard UI.
    /// </summary>
    public Phase phase = Phase.None;

    public GameObject canvas;

    public AudioClock audioClock;
    public AudioTools audioTools;

    public GameObject titlecard;
    public Image titlecardBackground;
    public TextMeshProUGUI titlecardText;
    public NoodlingPrompt noodlingPrompt;

    public GameObject QTEContainer;
    public MusicHit[] hits;
    public MusicHit debugQte;

    private int focusedHit = 0;

    private float performanceStartTime;

    /// <summary>
    /// Created in Initialize. Index 0 plays the intro clip, and index 1 plays the performance track
    /// scheduled on the DSP clock.
    /// </summary>
    private AudioSource[] stitchSources = new AudioSource[2];

    public Track trackIntro;

    /// <summary>
    /// Seconds of lead between scheduling the performance track and its start, so PlayScheduled can
    /// begin it on an exact DSP time.
    /// </summary>
    private double prefetchTime = 1;
    private double nextEventTime = -1;
    private double startTime = -1;
    
    public Track track;
    
    public AudioClip[] hitClips;
    public AudioClip missClip;

    private int flip = 0;

    private double trackTwoTime;
    private double duration;

    private Metronome metronome;

    private SimpleTweenAlt titlecardTween;
    private SimpleTweenAlt blackTween;
    private float promptStart;

    public Lyrics lyrics;
    public GameObject lyricsContainer;
    public GameObject lyricPrefab;
    public float lyricSpacing = 105;
    private List<GameObject> lyricLines = new List<GameObject>();

    private double lyricFadeInTime = -1;
    
    private bool animatingLyric;
    private bool playingLyric;
    private SimpleTweenAlt[] lyricTweens;

    public PseudoShotSequence shotSequence;
    public PseudoShotSequence shotSequenceOutro;

    public SpriteRenderer black;

    public bool debugMetronome = true;

    public SpotlightController[] spotlights;

    public GameObject calendarAlert;
    private float alertStart;

    public bool debugShowPassIndicators;

    private bool changeFocus = false;

    private Player rewiredPlayer;

    private bool hasInk;

    private bool barked;

    public Spine.Unity.SkeletonAnimation spineFangZoom;

    [NonSerialized]
    public int scoreCombo;
    [NonSerialized]
    public int scoreHits;
    [NonSerialized]
    public int scoreMisses;
    [NonSerialized]
    public int scoreLights;

    private bool fadingOutPart1;
    private bool fadingOutPart2;
    
    /// <summary>
    /// DSP time of measure 60, beat 1, set in StartPerformancePhase. Particle emission stops 10
    /// seconds before it, and the audio fade and outro start at it.
    /// </summary>
    private double fadeOutDspTime = -1;
    private double tempDspStartTime;
    
    public float lyricFadeInDuration = 1;
    public float lyricFadeOutDuration = 1;

    public ParticleSystem ps;
    private bool particlesStopped;

    private bool paused;
    
    protected override void BeginGameplay()
    {
        tempDspStartTime = audioClock.LooseTimer();
        SetupRewired();
        // Must run before any phase starts, because it creates the audio sources and metronome
        // that the start methods use.
        Initialize();

        switch (phase)
        {
            case Phase.None:
            case Phase.Titlecard:
                StartTitlecardPhase();
                break;

            case Phase.Noodling:
                DebugClean();
                StartNoodlingPhase();
                break;

            case Phase.Performance:
                DebugClean();
                shotSequence.InitializeShots();
                // Jumping straight to performance puts the camera on the "fangsroomzoom" shot, the
                // same shot the noodling stage's black fade is timed against.
                shotSequence.focused = shotSequence.map["fangsroomzoom"].index;
                shotSequence.ShowFocusedOnly();
                StartPerformancePhase();
                break;
        }
    }

    private void SetupRewired()
    {
        rewiredPlayer = ReInput.players.GetPlayer(0);
    }

    private void DebugClean()
    {
        calendarAlert.SetActive(false);
        titlecard.SetActive(false);
        noodlingPrompt.gameObject.SetActive(false);
    }

    private void Initialize()
    {
        // Gates the bark in NoodlingUpdate, so no speech is shown without an active Ink instance.
        hasInk = InkMaster.ActiveInstance != null;

        for (int i = 0; i < 2; i++)
        {
            var go = new GameObject($"Source {i + 1}");
            go.transform.SetParent(this.gameObject.transform);
            stitchSources[i] = go.AddComponent<AudioSource>();
        }
        
        var metronomeGo = new GameObject("Metronome");
        metronomeGo.transform.SetParent(this.gameObject.transform);
        metronome = metronomeGo.AddComponent<Metronome>();

        titlecardText.color = new Color(1, 1, 1, 0);

        QTEContainer.SetActive(false);
        ps.gameObject.SetActive(false);
        ps.Clear();
        ps.Stop();
    }
    
    protected override void MinigameUpdate()
    {
        // The paused flag makes AudioListener.pause change only on the transition rather than
        // every frame. The early return stops every phase update while paused.
        if (Mgr_PlayState.IsPaused())
        {
            if (!paused)
            {
                paused = true;
                AudioListener.pause = true;
            }

            return;
        }
        else if (paused)
        {
            paused = false;
            AudioListener.pause = false;
        }
        
        switch (phase)
        {
            case Phase.Titlecard:
                TitlecardUpdate();
                break;

            case Phase.Noodling:
                NoodlingUpdate();
                break;

            case Phase.Performance:
                PerformanceUpdate();
                break;
        }
    }

    private void StartTitlecardPhase()
    {
        fadingOutPart1 = false;
        
        stitchSources[0].clip = trackIntro.clip;
        stitchSources[0].Play();
        stitchSources[0].loop = false;

        titlecardText.transform.parent.gameObject.SetActive(true);
        titlecardText.color = new Color(1, 1, 1, 0);

        float delay = 1;
        // The fade length and the prompt delay are both given as timecode strings, converted by
        // Common.AeTimeToSeconds with 60 as its rate argument.
        titlecardTween = new SimpleTweenAlt(Common.AeTimeToSeconds("0:00 - 0:50", 60, false));
        titlecardTween.startIn(delay);

        // Absolute game time: now, plus the one-second fade delay, plus the timecode offset.
        promptStart = GameTime.time + delay + Common.AeTimeToSeconds("2:53", 60, false);
        
        Debug.Log("entereted titledcard phase at " + GameTime.time);
        Debug.Log("prompt to start at " + promptStart + $"(set at {GameTime.time})");

        phase = Phase.Titlecard;
    }

    private void TitlecardUpdate()
    {
        float time = GameTime.time;
        
        if (titlecardTween.Tweening)
        {
            titlecardText.color = new Color(1, 1, 1, titlecardTween.getFrac());
        }
        
        // The activeSelf check makes this fire once. Input is accepted only after the prompt is
        // visible.
        if (time >= promptStart && !noodlingPrompt.gameObject.activeSelf)
        {
            Debug.Log("prompt started at " + GameTime.time);
            noodlingPrompt.gameObject.SetActive(true);
        }

        if (noodlingPrompt.gameObject.activeSelf && rewiredPlayer.GetButtonDown("MGPressCross"))
        {
            StartNoodlingPhase();
        }
    }

    private void StartNoodlingPhase()
    {
        Debug.Log("noodling started at " + GameTime.time);
        // Activated again because BeginGameplay can enter here directly, after DebugClean has
        // hidden the prompt.
        noodlingPrompt.gameObject.SetActive(true);
        titlecard.SetActive(false);
        noodlingPrompt.Noodle();
        phase = Phase.Noodling;

        barked = false;

        StartSequence();
    }

    private void StartSequence()
    {
        shotSequence.InitializeShots();
        shotSequence.startTime = GameTime.time;
        shotSequence.running = true;

        // Each shot's tweens start with that shot's own offset, so the shots play out in order
        // from the shared startTime.
        foreach (var shot in shotSequence.shots)
        {
            shot.pseudoShot.RunTweens(shot.time);
        }

        var shotSceneChange = shotSequence.map["fangsroomzoom"];
        var tween = shotSceneChange.pseudoShot.tweens[0];
        // The black overlay fade starts this many seconds into the "fangsroomzoom" shot and lasts
        // for the rest of its first tween, so both end together. Example: with a 3 s tween, the
        // fade starts 1.183333 s after the shot offset and runs 1.816667 s. The sequence started
        // this frame, so the shot offset is also the delay from now.
        var whiteStartTime = 1.183333f;
        blackTween = new SimpleTweenAlt(tween.tween.duration - whiteStartTime);
        blackTween.startIn(shotSceneChange.time + whiteStartTime);
    }

    private void StartOutroSequence()
    {
        spotlights[0].TurnOn(false);
        spotlights[1].TurnOn(false);
        
        shotSequenceOutro.InitializeShots();
        shotSequenceOutro.startTime = GameTime.time;
        shotSequenceOutro.running = true;

        // The outro reuses the shot setup with every tween reversed and re-enabled, so the camera
        // moves play backwards.
        foreach (var shot in shotSequenceOutro.shots)
        {
            foreach (var tween in shot.pseudoShot.tweens)
            {
                tween.Reverse();
                tween.enabled = true;
            }

            shot.pseudoShot.RunTweens(shot.time);
        }
        
        // A two-second tween starting now. PerformanceUpdate uses 1 - frac of it to take the
        // overlay alpha from 1 to 0.
        blackTween = new SimpleTweenAlt(2);
        blackTween.startIn(0);
    }

    private void NoodlingUpdate()
    {
        float time = GameTime.time;
        shotSequence.UpdateFocused(true);

        // The noodle prompt is hidden once the sequence reaches the "fangsbed" shot.
        if (noodlingPrompt.gameObject.activeSelf)
        {
            if (shotSequence.FocusedShot?.key == "fangsbed")
            {
                noodlingPrompt.gameObject.SetActive(false);
            }
        }

        var speechDelay = 1;
        // Barks once, one second after the "fangsbed" shot begins. The barked flag stops any
        // repeat, and StartNoodlingPhase resets it.
        if (hasInk && !barked)
        {
            if (shotSequence.FocusedShot?.key == "fangsbed" && time > shotSequence.startTime + shotSequence.FocusedShot.time + speechDelay)
            {
                barked = true;
                StartCoroutine(Bark("Fang", "OK. Take two...thousand...", 1.683334f));
            }
        }

        // Each press while the prompt is visible noodles again.
        if (noodlingPrompt.gameObject.activeSelf && rewiredPlayer.GetButtonDown("MGPressCross"))
        {
            noodlingPrompt.Noodle();
        }

        if (blackTween != null && blackTween.Tweening)
        {
            black.color = new Color(1, 1, 1, blackTween.getFrac());
        }

        //stop upbeat when the camera starts movin'
        if (!fadingOutPart1)
        {
            // fadingOutPart1 ensures the intro fade coroutine starts at most once, when the camera
            // reaches "fangsroom", and only if the intro is still playing.
            if (shotSequence.FocusedShot?.key == "fangsroom")
            {
                fadingOutPart1 = true;
                if (stitchSources[0].isPlaying)
                {
                    Debug.Log("start fade 1");
                    StartCoroutine(AudioUtil.StartFade(stitchSources[0], 8, 0));
                }
            }
        }

        // blackTween is created in StartSequence, so this stage relies on StartSequence having
        // run. Once it finishes, performance starts on the same frame.
        if (blackTween.Finished)
        {
            StartPerformancePhase();
        }
    }

    /// <summary>
    /// Shows the line through the minigame control, waits wipeDelay with a pause-aware wait, then
    /// clears the speech. It does nothing when no Ink instance is active.
    /// </summary>
    private IEnumerator Bark(string speaker, string content, float wipeDelay = 1.683334f)
    {
        if (InkMaster.ActiveInstance != null)
        {
            Scr_MinigameControl.Instance.CallBark(speaker, content);
            yield return new PausableWaitForSeconds(wipeDelay);
            InkMaster.ActiveInstance.WipeSpeech();
        }
    }

    private float Range(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// Adds 1 because Unity's integer Random.Range excludes its maximum, which makes max inclusive
    /// here. For example, Range(1, 4) yields 1 to 4. The float overload passes its bounds through
    /// unchanged.
    /// </summary>
    private int Range(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    private void StartPerformancePhase()
    {
        phase = Phase.Performance;

        scoreCombo = scoreHits = scoreMisses = scoreLights = 0;
        fadingOutPart2 = false;

        // The overlay starts fully opaque and stays so until the outro tween fades it.
        black.color = new Color(1, 1, 1, 1);

        spotlights[0].gameObject.SetActive(true);
        spotlights[1].gameObject.SetActive(true);

        QTEContainer.SetActive(true);
        
        // The clock's StartTime equals the scheduled play time of the track, so every quantized
        // time lines up with the audio.
        trackTwoTime = AudioSettings.dspTime + prefetchTime;
        audioClock.StartTime = trackTwoTime;
        audioClock.bpm = track.bpm;
        audioClock.beatsPerMeasure = track.beatsPerMeasure;
        audioTools.gameObject.SetActive(true);
        
        // Must follow the clock setup, because quantizing converts beat positions with StartTime
        // and bpm.
        QuantizeLyrics();
        
        stitchSources[1].clip = track.clip;
        stitchSources[1].PlayScheduled(trackTwoTime);
        stitchSources[1].loop = false;

        metronome.bpm = track.bpm;
        metronome.signatureHi = track.beatsPerMeasure;
        metronome.signatureLo = 4;
        if (debugMetronome)
        {
            metronome.Run(audioClock.StartTime);
        }

        // debugQte is the template that MakeQte clones, so these settings carry into each spawned
        // hit. Its hit clip index is 0 to 2, because the integer Random.Range excludes 3.
        debugQte.audioClock = audioClock;
        debugQte.OnExecute = HandleHit;
        debugQte.rewiredPlayer = rewiredPlayer;
        debugQte.hitClip = hitClips[Random.Range(0, 3)];
        debugQte.missClip = missClip;
        debugQte.focused = false;
        
        // Each line is handed to AudioClock.ParseBeatTiming, and MakeFromTimes uses its first
        // three values as measure, beat and sixteenth. Lines containing # are skipped.
        string hitTimings = @"
        3
        5
        7
        8
        8.2
        9

        #

        13
        14.2

        16.4
        17

        19

        21
        22.2
        23

        25
        25.2.3

        27
        27.2.3

        29
        29.2.3

        30.4
        31

        32.4
        33

        34.4.3
        35

        37

        39.2
        39.3

        40.2
        40.3
        40.4
        41

        44.4
        44.4.3
        45

        45.3
        45.4

        46.4
        47.2
        47.3

        48
        48.4
        49

        51.3
        52
        52.4

        54.4
        55.3
        56
        56.2
        56.4
        57
        ";

        // Every call instantiates a new set of hit objects from the template.
        hits = MakeFromTimes(hitTimings);
        
        // Sorted by quantized time so that the focus order, advanced one step per executed hit,
        // follows playback.
        System.Array.Sort(hits, (MusicHit a, MusicHit b) =>
        {
            return audioClock.GetQuantizedTime(a.measure, a.beat, a.sixteenth)
                .CompareTo(audioClock.GetQuantizedTime(b.measure, b.beat, b.sixteenth));
        });

        for (int i = 0; i < hits.Length; i++)
        {
            hits[i].gameObject.name = $"Hit {i}";
        }
        
        focusedHit = 0;
        changeFocus = false;
        // Only the first hit starts focused. PerformanceUpdate focuses each later one after
        // HandleHit sets changeFocus. This needs at least one hit.
        hits[focusedHit].focused = true;

        fadeOutDspTime = audioClock.GetQuantizedTime(60, 1, 1);
        
        ps.gameObject.SetActive(true);
        ps.Clear();
        ps.Play();
        particlesStopped = false;
    }

    private MusicHit[] MakeFromTimes(string text)
    {
        var times = new List<int[]>();
        using (StringReader sr = new StringReader(text))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Contains("#"))
                    continue;
                // Lines for which the parser returns null are skipped.
                var nums = AudioClock.ParseBeatTiming(line);
                if (nums == null)
                    continue;
                times.Add(nums);
            }
        }

        float h, s, v;
        // Only the saturation and value of the template colour are kept. Each hit gets a random
        // hue with them.
        Color.RGBToHSV(debugQte.baseColor, out h, out s, out v);
        var faceButtons = System.Enum.GetValues(typeof(FaceButton));
        var hits = new MusicHit[times.Count];
        for (int i = 0; i < hits.Length; i++)
        {
            var color = Color.HSVToRGB(Range(0f, 1f), s, v);
            // Particle count is 500 to 2000 inclusive. Animate-in time is 0.75 to 2 + 1/60, about
            // 2.0167.
            var hit = MakeQte(times[i][0], times[i][1], times[i][2], color, Range(500, 2000),
                Range(0.75f, 2 + 1f / 60));
            // Hit sounds alternate between the first two clips by index.
            hit.hitClip = hitClips[i % 2];
            hit.faceButton = (FaceButton) faceButtons.GetValue(Random.Range(0, faceButtons.Length));
            hits[i] = hit;
        }
        return hits;
    }

    /// <summary>
    /// Places n hits on sixteenth 1 of a random beat 1–4 in a random measure 1–30. The used array
    /// rejects duplicate positions, and starting with measure 0 forces the first draw. The array
    /// size of 31×5×5 covers those indices. With 120 possible positions, n must not exceed 120 or
    /// the loop never ends.
    /// </summary>
    private MusicHit[] DebugMakeRandom(int n)
    {
        float h, s, v;
        Color.RGBToHSV(debugQte.baseColor, out h, out s, out v);
        bool[,,] used = new bool[31, 5, 5];
        var hits = new MusicHit[n];
        var faceButtons = System.Enum.GetValues(typeof(FaceButton));
        for (int i = 0; i < hits.Length; i++)
        {
            var color = Color.HSVToRGB(Range(0f, 1f), s, v);
            var measure = 0;
            var beat = 0;
            var sixteenth = 1;
            while (measure == 0 || used[measure, beat, sixteenth])
            {
                measure = Range(1, 30);
                beat= Range(1, 4);
                sixteenth = 1;
            }

            used[measure, beat, sixteenth] = true;
            var hit = MakeQte(measure, beat, sixteenth, color, Range(500, 2000),
                Range(0.75f, 2 + 1f / 60));
            hit.hitClip = hitClips[i % 2];
            hit.faceButton = (FaceButton) faceButtons.GetValue(Random.Range(0, faceButtons.Length));
            hits[i] = hit;
        }
        return hits;
    }

    private MusicHit MakeQte(int measure, int beat, int sixteenth, Color color, int particles = 500, float animateInTime = -1)
    {
        // A negative value means "use the template's animate-in time".
        if (animateInTime < 0)
        {
            animateInTime = (float) debugQte.animateInTime;
        }
        
        // The clone sits under the template's parent and starts with the template's field values,
        // which the lines below then override.
        var qte = Instantiate(debugQte, debugQte.transform.parent);
        qte.baseColor = qte.popColor = color;
        qte.hit.numParticles = particles;
        qte.animateInTime = animateInTime;
        // The integer Range overload is used, so x is a whole number in −1500..1500 and y in
        // −800..800.
        qte.transform.localPosition = new Vector3(Range(-1500, 1500), Range(-800, 800), 0);
        qte.Reset();
        qte.measure = measure;
        qte.beat = beat;
        qte.sixteenth = sixteenth;
        qte.gameObject.SetActive(true);
        qte.OnExecute = HandleHit;
        qte.debugShowPassIndicator = debugShowPassIndicators;
        qte.rewiredPlayer = rewiredPlayer;
        return qte;
    }

    private void HandleHit(MusicHit hit, bool success)
    {
        // Every executed hit moves focus forward, whether it succeeded or not. The actual focus
        // switch waits for PerformanceUpdate.
        focusedHit++;
        changeFocus = true;
        if (success)
        {
            scoreCombo++;
            scoreHits++;
            // scoreLights stays in 0..2, rising by one per hit and falling by one per miss. For
            // example, hit, hit, miss gives 1, 2, 1, which turns the second spotlight off.
            scoreLights = Math.Min(scoreLights + 1, 2);
        }
        else
        {
            scoreCombo = 0;
            scoreMisses++;
            scoreLights = Math.Max(scoreLights - 1, 0);
        }
        
        // The combo is capped at 6, adding up to 1.8 to the particle x velocity range. For
        // example, combo 3 adds 0.9, giving 3.4 to 4.9.
        float scoreComboMinMax = Math.Min(scoreCombo, 6) * 0.3f;
        var velocityMod = ps.velocityOverLifetime;
        velocityMod.x = new ParticleSystem.MinMaxCurve(
            2.5f + scoreComboMinMax,
            4 + scoreComboMinMax);

        spotlights[0].TurnOn(scoreLights >= 1);
        spotlights[1].TurnOn(scoreLights >= 2);
    }

    private void PerformanceUpdate()
    {
        float time = GameTime.time;
        double dspTime = audioClock.LooseTimer();

        // The index check is needed because after the last hit, focusedHit runs past the end of
        // the array.
        if (changeFocus && focusedHit < hits.Length)
        {
            changeFocus = false;
            hits[focusedHit].focused = true;
        }

        // Emission drops to zero once, 10 DSP seconds before the fade, so live particles can
        // finish before the outro.
        if (!particlesStopped && dspTime >= fadeOutDspTime - 10)
        {
            particlesStopped = true;
            var particleEmission = ps.emission;
            particleEmission.rateOverTime = 0;
        }

        if (!fadingOutPart2 && dspTime >= fadeOutDspTime)
        {
            fadingOutPart2 = true;
            // The track fades over five measures, and the outro shots start on the same frame.
            StartCoroutine(AudioUtil.StartFade(stitchSources[1], (float) audioClock.MeasureLength * 5, 0));
            StartOutroSequence();
        }

        if (shotSequenceOutro.running)
        {
            shotSequenceOutro.UpdateFocused(true);

            if (blackTween != null && blackTween.Tweening)
            {
                black.color = new Color(1, 1, 1, 1 - blackTween.getFrac());
            }

            var lastShot = shotSequenceOutro.shots[shotSequenceOutro.shots.Length - 1];
            // The minigame ends when elapsed game time since the outro started reaches the last
            // shot's offset plus its first tween's duration.
            if (time - shotSequenceOutro.startTime >= lastShot.time + lastShot.pseudoShot.tweens[0].duration)
            {
                EndMinigame();
            }
        }

        LyricsUpdate();
    }

    private void EndMinigame()
    {
        // The Finished guard makes repeated calls from later frames do nothing.
        if (phase == Phase.Finished)
        {
            return;
        }

        phase = Phase.Finished;
        if (InkMaster.ActiveInstance != null)
        {
            // Hands off to the Ink flow when it is active; otherwise the Title scene is loaded.
            FinishMinigame();
        }
        else
        {
            Mgr_LevelFlow.Instance.LoadScene("Title");
        }
    }

    public override int NumEndings => 1;

    /// <summary>
    /// Three exclusive states are checked in priority order: a group fading out, a line fading in,
    /// or waiting for the next line's DSP time. Only one line fades in at a time. Once every line
    /// in a group has shown and the group's fade-out time passes, all its lines fade together, are
    /// destroyed, and the next group begins.
    /// </summary>
    private void LyricsUpdate()
    {
        if (lyricGroupFadeOut != null)
        {
            if (lyricGroupFadeOut.Tweening)
            {
                foreach (var line in lyricLines)
                {
                    line.GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, 1 - lyricGroupFadeOut.getFrac());
                }
            }

            if (lyricGroupFadeOut.Finished)
            {
                lyricGroupFadeOut = null;
                // The group index advances and the line index resets only after the fade-out
                // completes.
                currentLyricGroup++;
                currentLyric = 0;
                ClearLyrics();
            }
        }
        else if (lyricFadeIn != null)
        {
            if (lyricFadeIn.Tweening)
            {
                lyricLines.Last().GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, lyricFadeIn.getFrac());
            }

            if (lyricFadeIn.Finished)
            {
                lyricFadeIn = null;
            }
        }
        else if (currentLyricGroup < lyrics.groups.Length)
        {
            double dspTime = audioClock.LooseTimer();
            
            var group = lyrics.groups[currentLyricGroup];
            if (currentLyric < group.lyrics.Length)
            {
                var lyric = group.lyrics[currentLyric];

                if (dspTime >= lyric.quantizedTime)
                {
                    if (lyricFadeIn != null)
                    {
                        Debug.LogError("for now the lyrics have to be spaced out enough");
                        lyricFadeIn = null;
                    }
                    
                    var go = GameObject.Instantiate(lyricPrefab, lyricsContainer.transform);
                    var txt = go.GetComponent<TextMeshProUGUI>();
                    txt.SetText(lyric.text);
                    txt.color = new Color(1, 1, 1, 0);
                    
                    //already set it in title holder, still gotta make it go up
                    var rt = go.GetComponent<RectTransform>();
                    // Each line sits lyricSpacing below the one before it. With the default of
                    // 105, the third line is placed 210 units below the prefab's own position.
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - lyricSpacing * lyricLines.Count);
                    
                    lyricLines.Add(go);
                    
                    lyricFadeIn = new SimpleTweenAlt(lyricFadeInDuration);
                    lyricFadeIn.startIn(0);
                    currentLyric++;
                }
            }
            else
            {
                // Reached only after every line of the group has been shown.
                if (dspTime >= group.quantizedFadeOutTime)
                {
                    lyricGroupFadeOut = new SimpleTweenAlt(lyricFadeOutDuration);
                    lyricGroupFadeOut.startIn(0);
                }
            }
        }
    }

    /// <summary>
    /// Converts each group's fade-out and each lyric's timing into DSP times using the clock. It
    /// must run after StartTime and bpm are set.
    /// </summary>
    private void QuantizeLyrics()
    {
        for (int i = 0; i < lyrics.groups.Length; i++)
        {
            var group = lyrics.groups[i];
            group.Quantize(audioClock);

            for (int j = 0; j < group.lyrics.Length; j++)
            {
                var lyric = group.lyrics[j];
                lyric.Quantize(audioClock);
            }
        }
    }

    /// <summary>
    /// Indexes into lyrics.groups and into that group's lyrics, advanced by LyricsUpdate.
    /// </summary>
    public int currentLyricGroup;
    public int currentLyric;
    
    public SimpleTweenAlt lyricGroupFadeOut;
    public SimpleTweenAlt lyricFadeIn;

    /// <summary>
    /// Emptying the list makes the next group's first line start again at the prefab position,
    /// since the Count offset is zero.
    /// </summary>
    private void ClearLyrics()
    {
        for (int i = 0; i < lyricLines.Count; i++)
        {
            Destroy(lyricLines[i]);
        }
        lyricLines.Clear();
    }

    /// <summary>
    /// With a single ending, choosing one just finishes the minigame.
    /// </summary>
    public override void ChooseRandomEnding()
    {
        FinishMinigame();
    }
}
