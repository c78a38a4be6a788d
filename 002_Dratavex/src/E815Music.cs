using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;

public class E815Music : Scr_MinigameControl
{
    public bool _finished;

    public string _inkVariablePrefix;

    [Header("Scene references")]
    public Performance Performance;

    public LyricsManager LyricsManager;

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

    protected override void MinigameUpdate()
    {
    }
}
