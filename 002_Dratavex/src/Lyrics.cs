/*
 * Holds lyric timing data as measure, beat and sixteenth values, packed into a Vector3Int as x, y
 * and z. Quantize turns these into times through an AudioClock. The quantized times are not
 * serialized, so Quantize has to run again at runtime before they are read.
 */
using System;
using UnityEngine;

[Serializable]
public partial class Lyric
{
    [Header("Measure / beat / sixteenth")]
    public Vector3Int timing;
    public string text;
    [NonSerialized] public double quantizedTime;

    public void Quantize(AudioClock audioClock)
    {
        quantizedTime = audioClock.GetQuantizedTime(timing.x, timing.y, timing.z, false);
    }
}

[Serializable]
public class LyricGroup
{
    public Lyric[] lyrics;
    [Header("Measure / beat / sixteenth")]
    public Vector3Int fadeOutTiming;
    [NonSerialized] public double quantizedFadeOutTime;

    public void Quantize(AudioClock audioClock)
    {
        quantizedFadeOutTime = audioClock.GetQuantizedTime(fadeOutTiming.x, fadeOutTiming.y, fadeOutTiming.z, false);
    }
}

public class Lyrics : MonoBehaviour
{
    public LyricGroup[] groups;
}
