using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;

public class GenericMusicMinigame : Scr_MinigameControl
{
    public bool _finished;

    [Header("Scene references")]
    public Performance Performance;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
    }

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
