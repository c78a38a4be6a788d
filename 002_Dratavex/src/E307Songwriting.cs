/*
 * Runs a lyrics-writing minigame. When gameplay begins it wires the confirm callback into
 * LyricsWriting, builds it, and shows it one frame later. When the lyrics are confirmed, the
 * lyrics manager saves the choices to ink under _inkVariablePrefix and the minigame finishes.
 */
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

    public string _inkVariablePrefix;

    public override int NumEndings => 0;

    public override void ChooseRandomEnding()
    {
        // NumEndings is 0, so a random ending finishes with -1 rather than an ending index.
        FinishMinigame(-1);
    }

    protected override void BeginGameplay()
    {
        SetupLyricsWriting();
        StartCoroutine(ShowLyricsWriting());
    }

    public void SetupLyricsWriting()
    {
        LyricsWriting.OnLyricsConfirmed = HandleLyricsConfirmed;
        LyricsWriting.Construct();
    }

    public IEnumerator ShowLyricsWriting()
    {
        yield return null;
        LyricsWriting.gameObject.SetActive(true);
    }

    public void HandleLyricsConfirmed()
    {
        LyricsWriting.LyricsManager.SaveChoicesToInk(_inkVariablePrefix);
        FinishMinigame();
    }
}
