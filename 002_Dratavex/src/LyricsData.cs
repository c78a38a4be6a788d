using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field names are serialized keys; renaming one loses that value in existing data.
/// </summary>
[System.Serializable]
public class LyricText
{
    public string LocalizationID;
    public string Text;
    public float AppearDelay = 0f;
}

[System.Serializable]
public class LyricsData
{
    public LyricsGroup[] LyricsGroups;

    /// <summary>
    /// Per lyric line, the lyrics that can be picked for it; built by GenerateListOfValidChoices.
    /// </summary>
    [System.NonSerialized] public List<Lyric>[] ListOfLyrics;
    /// <summary>
    /// Per lyric line, the lyric index chosen earlier (from Ink), or -1 while the line is open.
    /// </summary>
    [System.NonSerialized] public int[] Choices;

    public int LyricsLength => LyricsGroups.Length;

    public void InitializeLyricData()
    {
        // Choices may already hold the ones read from Ink; only a missing array is created.
        if (Choices == null)
        {
            Choices = new int[LyricsLength];
            for (int i = 0; i < LyricsLength; i++)
                Choices[i] = -1;
        }
    }

    public void SetChoice(int line, int lyricIndex)
    {
        InitializeLyricData();
        Choices[line] = lyricIndex;
    }

    /// <summary>
    /// A line with a choice in range offers only that lyric; any other line offers all of its lyrics.
    /// </summary>
    public void GenerateListOfValidChoices()
    {
        ListOfLyrics = new List<Lyric>[LyricsLength];
        for (int i = 0; i < LyricsLength; i++)
        {
            Lyric[] lyrics = LyricsGroups[i].Lyrics;
            if (Choices[i] >= 0 && Choices[i] < lyrics.Length)
                ListOfLyrics[i] = new List<Lyric> { lyrics[Choices[i]] };
            else
                ListOfLyrics[i] = new List<Lyric>(lyrics);
        }
    }

    /// <summary>
    /// Shuffles the lyrics each line offers.
    /// </summary>
    public void GenerateRandomOrder()
    {
        foreach (List<Lyric> lyrics in ListOfLyrics)
        {
            for (int i = lyrics.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (lyrics[i], lyrics[j]) = (lyrics[j], lyrics[i]);
            }
        }
    }

    /// <summary>
    /// Each lyric plays at the performance start plus its line's AudioStartTime.
    /// </summary>
    public void SetAudioPlaybackDspTimes(double performanceStartDspTime)
    {
        foreach (LyricsGroup group in LyricsGroups)
        {
            foreach (Lyric lyric in group.Lyrics)
                lyric.AudioDspTimeFromPerformanceStart = performanceStartDspTime + group.AudioStartTime;
        }
    }
}

[System.Serializable]
public class LyricsGroup
{
    public Lyric[] Lyrics;
    /// <summary>
    /// Seconds after the performance start at which this line's audio plays.
    /// </summary>
    public double AudioStartTime;
}

public partial class Lyric
{
    public AudioClip AudioClip;
    [System.NonSerialized] public double AudioDspTimeFromPerformanceStart;

    public string Text => text;
}
