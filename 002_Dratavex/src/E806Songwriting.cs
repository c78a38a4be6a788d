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
    /// <summary>
    /// Bark IDs that feed the shuffled bark queue.
    /// </summary>
    public string[] _naomiRespondBarkIDs;

    public List<string> _barkQueue;

    /// <summary>
    /// Kept as a field so the running lyric fade can be stopped before another starts.
    /// </summary>
    public IEnumerator fadeLyricCoroutine;

    public LyricsWriting LyricsWriting;

    /// <summary>
    /// Kept as a field so the running bark-and-wipe can be stopped before another starts.
    /// </summary>
    public IEnumerator _barkAndWipeCoroutine;

    public ParticleSystem ParticleSystem;

    public ParticleSystem BurstParticles;

    public int _choiceCount;

    public string _inkVariablePrefix;

    /// <summary>
    /// This minigame reports zero endings.
    /// </summary>
    public override int NumEndings => 0;

    public override void ChooseRandomEnding()
    {
    }

    protected override void BeginGameplay()
    {
    }

    public void RefreshShuffledBarkQueue()
    {
    }

    public void SetupLyricsWriting()
    {
    }

    public void HandleLyricSelected(int groupIndex, int lyricIndex)
    {
    }

    /// <summary>
    /// Unless given, the wipe waits 1.683334 after the bark starts.
    /// </summary>
    public IEnumerator BarkAndWipe(string barkId, float wipeDelay = 1.683334f)
    {
        return default(IEnumerator);
    }

    public void HandleConfirmButtonPressed()
    {
    }

    public void HandleLyricsConfirmed()
    {
    }
}
