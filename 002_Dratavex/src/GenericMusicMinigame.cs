using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Rendering.Universal;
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

    public override void BeginGameplay()
    {
    }

    public override void MinigameUpdate()
    {
    }
}
