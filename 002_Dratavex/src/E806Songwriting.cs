/*
 * Runs a lyrics-writing minigame in which each lyric pick triggers one of Naomi's bark IDs, drawn
 * from a shuffled queue. The queue is refilled and reshuffled once it runs empty. Each bark is
 * wiped after a pausable delay. Pressing confirm fades out the lyric audio source, saves the
 * choices to ink under _inkVariablePrefix and finishes the minigame.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E806Songwriting : Scr_MinigameControl
{
    public string[] _naomiRespondBarkIDs;

    /// <summary>
    /// Consumed from the front, one bark per lyric pick.
    /// </summary>
    public List<string> _barkQueue;

    public IEnumerator fadeLyricCoroutine;

    public LyricsWriting LyricsWriting;

    public IEnumerator _barkAndWipeCoroutine;

    public ParticleSystem ParticleSystem;

    public ParticleSystem BurstParticles;

    public int _choiceCount;

    public string _inkVariablePrefix;

    public override int NumEndings => 0;

    public override void ChooseRandomEnding()
    {
        FinishMinigame(-1);
    }

    protected override void BeginGameplay()
    {
        RefreshShuffledBarkQueue();
        SetupLyricsWriting();
    }

    public void RefreshShuffledBarkQueue()
    {
        // A new list copies the IDs, so the shuffle never reorders _naomiRespondBarkIDs itself.
        _barkQueue = new List<string>(_naomiRespondBarkIDs);
        Dratavex.Lists<string>.FisherYatesShuffle(_barkQueue);
    }

    public void SetupLyricsWriting()
    {
        LyricsWriting.OnLyricSelected = HandleLyricSelected;
        LyricsWriting.OnConfirmButtonPressed = HandleConfirmButtonPressed;
        LyricsWriting.Construct();
        LyricsWriting.gameObject.SetActive(true);
    }

    /// <summary>
    /// Naomi answers each pick with the next bark of the shuffled queue.
    /// </summary>
    public void HandleLyricSelected(int groupIndex, int lyricIndex)
    {
        // Refilling here means the next bark can only repeat after every ID has been used once.
        if (_barkQueue.Count == 0)
            RefreshShuffledBarkQueue();
        // Stopping the previous run keeps its pending wipe from cutting off the new bark.
        if (_barkAndWipeCoroutine != null)
            StopCoroutine(_barkAndWipeCoroutine);
        _barkAndWipeCoroutine = BarkAndWipe(_barkQueue[0]);
        _barkQueue.RemoveAt(0);
        StartCoroutine(_barkAndWipeCoroutine);
    }

    public IEnumerator BarkAndWipe(string barkId, float wipeDelay = 1.683334f)
    {
        CallBark(barkId);
        yield return new Dratavex.PausableWaitForSeconds(wipeDelay);
        WipeBark();
    }

    /// <summary>
    /// Takes over the confirm: the lyric preview fades out and the writing ends without waiting
    /// for the clip.
    /// </summary>
    public void HandleConfirmButtonPressed()
    {
        // Kept in a field so the fade coroutine stays reachable after the minigame finishes.
        fadeLyricCoroutine = Dratavex.Audio.StartFadeNaive(LyricsWriting.lyricSource, LyricsWriting.AudioFadeDuration);
        StartCoroutine(fadeLyricCoroutine);
        HandleLyricsConfirmed();
    }

    public void HandleLyricsConfirmed()
    {
        LyricsWriting.LyricsManager.SaveChoicesToInk(_inkVariablePrefix);
        FinishMinigame();
    }
}
