using System.Collections;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E307Songwriting : Scr_MinigameControl
{
    public LyricsWriting LyricsWriting;

    /// <summary>
    /// Prefix for the Ink variable names this minigame reads or writes.
    /// </summary>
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

    public void SetupLyricsWriting()
    {
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine to run.
    /// </summary>
    public IEnumerator ShowLyricsWriting()
    {
        return default(IEnumerator);
    }

    public void HandleLyricsConfirmed()
    {
    }
}
