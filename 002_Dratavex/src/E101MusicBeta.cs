/*
 * Runs a music minigame as a chain of phases: a title card, a tuning prompt during the intro shot
 * sequence, lyric writing with roulettes, then an audio performance that ends the minigame.
 * BeginGameplay sets up a child AudioSource for lyric previews and the Rewired player, resets the
 * UI, then enters the phase set in the inspector. Per-frame input is handled only in the title
 * card and tuning phases. Later transitions come from delayed Invoke calls, coroutines and events
 * raised by the intro sequence, the lyric roulette and the performance.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using TMPro;
using Dratavex;
using UnityEngine.UI;

public class E101MusicBeta : Scr_MinigameControl
{
    public string TuneAction = "MGPressCross";
    
    public enum Phase
    {
        None,
        TitleCard,
        Tuning,
        Writing,
        Performance,
        Outro,
        Finished
    }

    public Phase phase;

    public override int NumEndings => 1;

    /// <summary>
    /// Ends with the same -1 ending as a finished performance, since there is only one ending.
    /// </summary>
    public override void ChooseRandomEnding()
    {
        FinishMinigame(-1);
    }

    /// <summary>
    /// Each subscription here has a matching unsubscribe in OnDisable, so handlers are not left
    /// attached after this component is disabled.
    /// </summary>
    private void OnEnable()
    {
        Intro.OnSetShot += HandleShotChange;
        Intro.OnFinished += OnIntroSequenceFinished;

        LyricMultiRoulette.onSelect += LyricSelected;
        
        Performance.OnFinish += PerformanceFinished;
    }

    private void OnDisable()
    {
        Intro.OnSetShot -= HandleShotChange;
        Intro.OnFinished -= OnIntroSequenceFinished;

        LyricMultiRoulette.onSelect -= LyricSelected;
        
        Performance.OnFinish -= PerformanceFinished;
    }

    protected override void BeginGameplay()
    {
        Debug.Log("E101MusicBeta Start()");

        QTETweaks.ringColor = Color.white;

        // Create a dedicated audio source for lyric previews
        var lyricSourceObj = new GameObject("Lyric Source");
        // Parenting the preview source under this object keeps it in the minigame's hierarchy.
        lyricSourceObj.transform.SetParent(gameObject.transform);
        lyricSource = lyricSourceObj.AddComponent<AudioSource>();

        SetupRewired();

        // Reset runs before the phase switch so every starting phase begins with the roulette,
        // audio UI and particles hidden.
        Reset();

        switch (phase)
        {
            // None and TitleCard both start at the title card. Outro and Finished have no case, so
            // starting in those phases enters nothing.
            case Phase.None:
                case Phase.TitleCard:
                EnterTitleCardPhase();
                break;
            case Phase.Tuning:
                EnterTuningPhase();
                break;
            case Phase.Writing:
                EnterWritingPhase();
                break;
            case Phase.Performance:
                // Starting straight at the performance waits 2 seconds, the same delay
                // LyricsConfirmed uses.
                Invoke(nameof(EnterPerformancePhase), 2);
                break;
        }
    }

    protected override void MinigameUpdate()
    {
        // Only these two phases poll every frame. The writing and performance phases advance
        // through events and Invoke instead.
        switch (phase)
        {
            case Phase.TitleCard:
                TitlecardUpdate();
                break;
            case Phase.Tuning:
                TuningUpdate();
                break;
        }
    }

    // Scene references
    [Header("Scene references")] public GameObject AudioUI;

    public E101Performance Performance;
    public UiMultiRoulette LyricMultiRoulette;
    public UiRoulette LyricChoiceA;
    public UiRoulette LyricChoiceB;
    private AudioSource lyricSource;

    // Intro
    public ShotSequence Intro;
    public ShotSequence Outro;
    public View TempView;
    public GameObject TitleCard;
    public TextMeshProUGUI TitleCardText;
    public NoodlingPrompt Tuning;
    public ParticleSystem Particles;

    public LyricGroupBeta[] LyricPairs;

    public bool ParticlesStopped;
    private SimpleTweenAlt _titleCardTween;
    private SimpleTweenAlt _blackTween;

    private int _selectedLyricIndex;

    private void HandleShotChange(ShotSequence sequence, ShotWrapper shot)
    {
        // The tuning prompt is hidden when the intro reaches the shot keyed "FangsRoomZoom".
        if (shot.Key == "FangsRoomZoom")
        {
            Tuning.gameObject.SetActive(false);
        }
    }

    private void OnIntroSequenceFinished(ShotSequence sequence)
    {
    }

    private void EnterTitleCardPhase()
    {
        phase = Phase.TitleCard;
        TitleCardText.transform.parent.gameObject.SetActive(true);
        TitleCardText.color = new Color(1, 1, 1, 0);
        // Timings come from time strings converted by Common.AeTimeToSeconds.
        var titleFadeTime = Common.AeTimeToSeconds("0:00 - 0:50");
        var waitUntilIntro = Common.AeTimeToSeconds("2:53");

        var initalWait = 1f;
        _titleCardTween = new SimpleTweenAlt(titleFadeTime);
        _titleCardTween.startIn(initalWait);

        // The tuning prompt appears only after the initial wait plus the wait before the intro, so
        // the button check in TitlecardUpdate cannot skip ahead earlier.
        StartCoroutine(SetActive(Tuning.gameObject, true, initalWait + waitUntilIntro));
    }

    private void TitlecardUpdate()
    {
        if (_titleCardTween.Tweening)
        {
            // The title fades in by using the tween fraction as the text alpha.
            TitleCardText.color = new Color(1, 1, 1, _titleCardTween.getFrac());
        }
        
        if (Tuning.gameObject.activeSelf && rewired.GetButtonDown(TuneAction))
        {
            Tuning.Noodle();
            EnterTuningPhase();
        }
    }
    
    private void EnterTuningPhase()
    {
        phase = Phase.Tuning;
        Tuning.gameObject.SetActive(true);
        TitleCard.SetActive(false);
        // The intro sequence is not stepped by itself: TuningUpdate calls Intro.Step each frame.
        Intro.Run(true);
    }

    private void TuningUpdate()
    {
        Intro.Step();

        if (Tuning.gameObject.activeSelf && rewired.GetButtonDown(TuneAction))
        {
            Tuning.Noodle();
        }
        
        if (Intro.Finished)
        {
            Invoke(nameof(EnterWritingPhase), 3);
        }
    }

    private void Reset()
    {
        // Seeds the index from roulette A's current option, so the performance still picks a track
        // if no selection event arrives.
        _selectedLyricIndex = LyricChoiceA.selectedRouletteOption;
        Intro.ViewController = ViewController;
        LyricMultiRoulette.gameObject.SetActive(false);
        AudioUI.SetActive(false);
        TitleCardText.color = new Color(1, 1, 1, 0);
        Particles.gameObject.SetActive(false);

        Particles.Clear();
        Particles.Stop();
    }

    private void EnterWritingPhase()
    {
        phase = Phase.Writing;
        StartCoroutine(SetActive(LyricMultiRoulette.gameObject, true, 2f));
    }

    private void LyricSelected(UiElement element)
    {
        // The roulette event fires for any of its elements; only changes to choice A update the
        // pairing.
        if (element != LyricChoiceA)
        {
            return;
        }

        _selectedLyricIndex = LyricChoiceA.selectedRouletteOption;
        // Option A's index picks a lyric group. Its second lyric's text fills choice B's current
        // label, and its first lyric's clip is previewed from the start. Each group therefore
        // needs at least two lyrics.
        var group = LyricPairs[_selectedLyricIndex];
        var optionB = group.lyrics[1].Text;
        LyricChoiceB.Labels[LyricChoiceB.selectedRouletteOption].GetComponent<TextMeshProUGUI>().SetText(optionB);

        lyricSource.Stop();

        lyricSource.clip = group.lyrics[0].Clip;

        lyricSource.time = 0;

        lyricSource.Play();
    }

    public void LyricsConfirmed()
    {
        Debug.Log("Lyrics confirmed");
        LyricMultiRoulette.gameObject.SetActive(false);
        Invoke(nameof(EnterPerformancePhase), 2);
    }

    public void EnterPerformancePhase()
    {
        phase = Phase.Performance;
        LyricMultiRoulette.gameObject.SetActive(false);
        // Snaps the camera to the view of the intro's last shot, so Intro must contain at least
        // one shot.
        var lastShotView = Intro.Shots.Last().Data.View;
        ViewController.ChangeShotToInstant(lastShotView, 1f, 1f);
        AudioUI.SetActive(true);
        // BetaTrackOptions is indexed by the same value as LyricPairs, so both lists must stay in
        // the same order.
        Performance.Track = Performance.BetaTrackOptions[_selectedLyricIndex];
        Performance.enabled = true;
        Performance.StartAudioGameplay(false);
    }

    private Rewired.Player rewired;

    private void SetupRewired()
    {
        rewired = ReInput.players.GetPlayer(0);
    }

    private IEnumerator Bark(string speaker, string content, float delay = 0,
        float wipeDelay = 1.683334f)
    {
        if (InkMaster.ActiveInstance != null)
        {
            if (delay > 0)
            {
                // Waits the optional delay and then the wipe delay before clearing speech; it does
                // nothing when no InkMaster instance is active.
                yield return new PausableWaitForSeconds(delay);
            }

            yield return new PausableWaitForSeconds(wipeDelay);
            InkMaster.ActiveInstance.WipeSpeech(true);
        }
    }

    private IEnumerator SetActive(GameObject go, bool active, float delay)
    {
        if (delay > 0)
        {
            // Uses a pausable wait, so pausing the game also holds back the delayed activation.
            yield return new PausableWaitForSeconds(delay);
        }

        go.SetActive(active);
    }

    private void PerformanceFinished()
    {
        Debug.Log("Performance Finished, exiting minigame");
        FinishMinigame(-1);
    }
}
