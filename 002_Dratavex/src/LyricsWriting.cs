/*
 * Connects a row of lyric roulettes, one for each lyric line, to LyricsManager. Construct fills
 * each roulette with its line's lyric texts and wires the selection and confirm handlers. Each
 * pick is stored in SelectedLyricsIndices and previewed on lyricSource. The first confirm press
 * either hands off to OnConfirmButtonPressed or raises OnLyricsConfirmed. Depending on a flag,
 * that happens immediately or from a coroutine on Mgr_PlayState once the preview's playback
 * position drops to 6000 samples or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using System;
using System.Runtime.CompilerServices;

public class LyricsWriting : MonoBehaviour
{
    public LyricsManager LyricsManager;
    public GameObject LyricRoulettePrefab;
    public UiMultiRoulette LyricMultiRoulette;
    public Action<int, int> OnLyricSelected;
    public Action OnLyricsConfirmed;
    public Action OnConfirmButtonPressed;
    public bool _waitForAudioClipToFinishBeforeConfirming = true;

    public UiMultiRouletteButton ConfirmButton;
    public string confirmButtonText = "[[bwa141.bm_button_lyric_write]]";

    public bool TranslateLabels = false;
    public float RouletteLabelWidthOverride = 4f;
    public float RouletteBubbleWidthOverride = 4f;

    public float AudioFadeDuration = 0.25f;

    public GameObject clickBlocker;
    public AudioSource lyricSource;

    public bool _confirmed;
    public float _lyricAudioFinishedTimeFallback;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // The language-change handler is subscribed only while the component is enabled.
        LocalisationManager.Instance.LanguageChanged += OnLanguagedChanged;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnLanguagedChanged()
    {
        // The button label is retranslated only when the button has a text object.
        if (ConfirmButton.Text)
            ConfirmButton.Text.text = LocalisationManager.TranslateDialogue(confirmButtonText);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        LocalisationManager.Instance.LanguageChanged -= OnLanguagedChanged;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveListeners()
    {
        // This undoes the two handlers that Construct assigns.
        LyricMultiRoulette.onSelect -= HandleLyricSelected;
        ConfirmButton.OnPressed -= HandleLyricsConfirmed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Construct(bool waitForAudioClipToFinishBeforeConfirming = true)
    {
        // A mismatch is only logged and construction continues; each roulette index below is also
        // used as a lyric line index.
        if (LyricsManager.LyricsData.LyricsLength != LyricMultiRoulette.ConnectedRoulettesCount)
            Debug.LogError("LyricsData.LyricsLength must equal LyricMultiRoulette.ConnectedRoulettesCount");

        _waitForAudioClipToFinishBeforeConfirming = waitForAudioClipToFinishBeforeConfirming;

        // Assigned with =, so any earlier onSelect handler is replaced rather than joined.
        LyricMultiRoulette.onSelect = HandleLyricSelected;
        // Each roulette offers its line's lyrics in the order LyricsManager holds them.
        for (int i = 0; i < LyricMultiRoulette.ConnectedRoulettesCount; i++)
            LyricMultiRoulette.ConnectedRoulettes[i].labelTexts = LyricsManager.LyricsData.ListOfLyrics[i]
                .ConvertAll(l => TranslateLabels ? LocalisationManager.TranslateDialogue(l.Text) : l.Text).ToArray();
        // Initialize runs only after every roulette has its labels.
        LyricMultiRoulette.Initialize();
        // Assigned with = as well, replacing any earlier press handler.
        ConfirmButton.OnPressed = HandleLyricsConfirmed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleLyricSelected(UiElement element)
    {
        UiRoulette roulette = element as UiRoulette;
        int rouletteIndex;
        // Finds the roulette's position by reference comparison. That position is also the lyric
        // line the pick belongs to.
        for (rouletteIndex = 0; rouletteIndex < LyricMultiRoulette.ConnectedRoulettesCount; rouletteIndex++)
        {
            if (LyricMultiRoulette.ConnectedRoulettes[rouletteIndex] == roulette)
                break;
        }
        int itemIndex = roulette.selectedRouletteOption;

        // The option index is stored as-is and later indexes ListOfLyrics for this line.
        LyricsManager.SelectedLyricsIndices[rouletteIndex] = itemIndex;

        // Previews the newly picked lyric at full volume, replacing anything lyricSource was
        // playing.
        lyricSource.clip = LyricsManager.GetSelectedLyrics()[rouletteIndex].AudioClip;
        lyricSource.volume = 1f;
        lyricSource.Play();

        OnLyricSelected?.Invoke(rouletteIndex, itemIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleLyricsConfirmed()
    {
        // Only the first press counts; later presses return at once.
        if (_confirmed)
            return;

        _confirmed = true;

        // When OnConfirmButtonPressed has subscribers, it takes over entirely, and neither the
        // audio wait nor OnLyricsConfirmed runs here.
        if (OnConfirmButtonPressed != null)
        {
            OnConfirmButtonPressed?.Invoke();
        }
        else
        {
            if (_waitForAudioClipToFinishBeforeConfirming)
            {
                // Runs on Mgr_PlayState so the wait is not tied to this object's coroutines.
                Mgr_PlayState.Instance.StartCoroutine(WaitForAudioClipToFinish());
            }
            else
            {
                OnLyricsConfirmed?.Invoke();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForAudioClipToFinish()
    {
        // Uses the clip length when a lyric has been previewed; with no clip the fallback is the
        // current time.
        _lyricAudioFinishedTimeFallback = Time.time + (lyricSource.clip != null ? lyricSource.clip.length : 0f);
        // Yields one frame at a time while the preview's playback position is above 6000 samples,
        // then raises OnLyricsConfirmed.
        while (lyricSource.timeSamples > 6000)
        {
            yield return null;
        }

        OnLyricsConfirmed?.Invoke();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPause()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUnPause()
    {
    }
}
