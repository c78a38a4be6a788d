/*
 * Beta lyric entries that pair display text and a preview clip with beat timing; LyricSelected
 * reads the first lyric's clip and the second lyric's text.
 */
using System;
using UnityEngine;

[Serializable]
public class LyricBeta
{
    public BeatTiming BeatTiming;
    public string Text;
    public AudioClip Clip;
    [NonSerialized] public double quantizedTime;
    [NonSerialized] public double BeatTimeDsp = -1; // Optional - assign at runtime
}

[Serializable]
public class LyricGroupBeta
{
    public LyricBeta[] lyrics;
}
