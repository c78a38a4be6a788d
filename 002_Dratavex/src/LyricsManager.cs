/*
 * Holds the player's lyric picks as SelectedLyricsIndices, one index for each line into that
 * line's list in LyricsData, and turns them into scheduled audio when a performance starts. Awake
 * loads any picks stored in an active Ink story, prepares the lyric data, and sizes the audio
 * player to the line count. On a push-play start it schedules the audio and writes the picks back
 * to the story. On a play-from start it only schedules the audio.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

public class LyricsManager : MonoBehaviour
{
    public LyricsData LyricsData;
    public LyricsAudioPlayer LyricsAudioPlayer;
    public Performance Performance;
    public AudioClock AudioClock;
    public int[] SelectedLyricsIndices;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // Stored choices are applied only when an Ink story is active, and that happens before
        // InitializeLyricData and the shuffle run.
        if (InkMaster.ActiveInstance != null)
        {
            ApplyChoicesFromInk("");
        }

        LyricsData.InitializeLyricData();
        LyricsData.GenerateListOfValidChoices();
        // Shuffled here, before any Start, so the roulettes built in BeginGameplay show the order the picks index.
        LyricsData.GenerateRandomOrder();
        LyricsAudioPlayer.Setup(LyricsData.LyricsLength);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyChoicesFromInk(string inkVariablePrefix)
    {
        for (int i = 0; i < LyricsData.LyricsLength; i++)
        {
            LyricsData.SetChoice(
                i,
                (int)InkMaster.ActiveInstance.InkStory.variablesState[inkVariablePrefix + $"lyricdata_{i}"]
            );
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveChoicesToInk(string inkVariablePrefix, int offset = 0)
    {
        // The story keeps each line's index in its group (as ApplyChoicesFromInk reads it back), not
        // the index in the shuffled list the roulettes offer.
        for (int i = 0; i < LyricsData.LyricsLength; i++)
        {
            InkMaster.ActiveInstance.InkStory.variablesState[inkVariablePrefix + $"lyricdata_{i}"] =
                System.Array.IndexOf(LyricsData.LyricsGroups[i].Lyrics, LyricsData.ListOfLyrics[i][SelectedLyricsIndices[i + offset]]);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // The handlers are subscribed while the component is enabled and removed in OnDisable, so
        // a disabled manager schedules nothing.
        Performance.OnStartPushplay += HandlePerformanceStartAudioGameplay;
        Performance.OnStartPlayFrom += HandlePerformancePlayFrom;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        Performance.OnStartPushplay -= HandlePerformanceStartAudioGameplay;
        Performance.OnStartPlayFrom -= HandlePerformancePlayFrom;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandlePerformanceStartAudioGameplay()
    {
        QuantizeLyrics();
        SaveChoicesToInk("");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandlePerformancePlayFrom()
    {
        QuantizeLyrics();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void QuantizeLyrics()
    {
        // DSP times are first refreshed from the current clock time, then the picked lyrics are
        // read and handed to the player with the same clock.
        LyricsData.SetAudioPlaybackDspTimes(AudioClock.NowDSP);
        Lyric[] selectedLyrics = GetSelectedLyrics();
        LyricsAudioPlayer.ScheduleAudioPlayback(
            selectedLyrics,
            AudioClock
        );
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Lyric[] GetSelectedLyrics()
    {
        Lyric[] selectedLyrics = new Lyric[LyricsData.LyricsLength];
        for (int i = 0; i < LyricsData.LyricsLength; i++)
        {
            selectedLyrics[i] = LyricsData.ListOfLyrics[i][SelectedLyricsIndices[i]];
        }
        return selectedLyrics;
    }
}
