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
        FinishMinigame(-1);
    }

    protected override void BeginGameplay()
    {
        _finished = false;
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
