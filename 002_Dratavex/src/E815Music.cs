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
        FinishMinigame(-1);
    }

    protected override void BeginGameplay()
    {
        _finished = false;
        // The lyrics written earlier in the episode are read under this minigame's prefix.
        LyricsManager.ApplyChoicesFromInk(_inkVariablePrefix);
        LyricsManager.LyricsData.GenerateListOfValidChoices();
        Performance.StartAudioGameplay();
    }

    /// <summary>
    /// The performance ends once its song has played out; a source that has stopped reports time 0,
    /// so a started clock with a silent song counts as the end too.
    /// </summary>
    protected override void MinigameUpdate()
    {
        if (!_finished && (Performance.SongFinished || Performance.AudioClock.Started && !Performance.AudioSources[0].isPlaying))
        {
            _finished = true;
            FinishMinigame();
        }
    }
}
