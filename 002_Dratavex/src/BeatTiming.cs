/*
 * Represents a song position as a one-based measure, beat and sixteenth, with four sixteenths per
 * beat and four beats (sixteen sixteenths) per measure. Normalize turns the three parts into one
 * flat sixteenth count and back, so a part that runs past its range carries into the next larger
 * part. Equals compares the stored fields, while the < and > operators and the loose form of Is
 * compare the flat count. AsDspTime hands the three parts to AudioClock to get an audio time.
 */
using System;
using UnityEngine;

[Serializable]
public class BeatTiming
{
    public int measure = 1;
    public int beat = 1;
    public int sixteenth = 1;

    public BeatTiming(int measure = 1, int beat = 1, int sixteenth = 1, bool normalize = true)
    {
        this.measure = measure;
        this.beat = beat;
        this.sixteenth = sixteenth;

        if (normalize)
            Normalize();
    }

    public void Set(int measure, int beat, int sixteenth, bool normalize = true)
    {
        this.measure = measure;
        this.beat = beat;
        this.sixteenth = sixteenth;

        if (normalize)
            Normalize();
    }

    public void Reset()
    {
        measure = beat = sixteenth = 1;
    }

    public double AsDspTime(AudioClock audioClock)
    {
        return audioClock.GetQuantizedTime(measure, beat, sixteenth);
    }

    public override string ToString()
    {
        // Each part is padded to width 3, and the renderer builds its beat dictionary keys from
        // this string, so changing the format changes those keys.
        return $"{measure,3}.{beat,3}.{sixteenth,3}";
    }

    public static bool InWindow(double offset, double window)
    {
        // The bound is inclusive: an offset exactly equal to the window, on either side, still
        // counts as inside.
        return Math.Abs(offset) <= window;
    }

    public bool Is(int measure, int beat = 1, int sixteenth = 1, bool strict = true)
    {
        if (strict)
            return this.measure.Equals(measure) && this.beat.Equals(beat) && this.sixteenth.Equals(sixteenth);
        else
        {
            // The loose form compares flat positions, so Is(1, 1, 5, false) matches a timing
            // stored as 1.2.1.
            int total = (measure - 1) * 16 + (beat - 1) * 4 + (sixteenth - 1);
            return TotalSixteenths == total;
        }
    }

    public override bool Equals(object obj)
    {
        if ((obj == null) || !GetType().Equals(obj.GetType()))
            return false;
        else
        {
            var o = (BeatTiming)obj;
            return measure == o.measure && beat == o.beat && sixteenth == o.sixteenth;
        }
    }

    public int TotalSixteenths
    {
        // Zero-based count: 1.1.1 gives 0, and 2.1.1 gives 16.
        get => ((measure - 1) * 16) + ((beat - 1) * 4) + (sixteenth - 1);
    }

    public void Normalize()
    {
        int total = TotalSixteenths;
        // Example: a total of 21 gives measure 2, beat 2, sixteenth 2. C# division truncates
        // toward zero, so a total of -1 gives 1.1.0.
        measure = (total / 16) + 1;
        beat = ((total % 16) / 4) + 1;
        sixteenth = (total % 4) + 1;
    }

    public BeatTiming Clone()
    {
        return new BeatTiming(measure, beat, sixteenth, normalize: true);
    }

    public void Add(BeatTiming b)
    {
        // Adds raw field values, one-based offsets included: 2.1.1 plus 1.1.1 gives 3.2.2, which
        // is 37 sixteenths.
        this.measure += b.measure;
        this.beat += b.beat;
        this.sixteenth += b.sixteenth;
        Normalize();
    }

    /// <summary>
    /// These compare flat positions, but Equals compares fields, so unnormalized 1.1.5 and 1.2.1
    /// are neither equal nor ordered.
    /// </summary>
    public static bool operator <(BeatTiming a, BeatTiming b) => a.TotalSixteenths < b.TotalSixteenths;
    public static bool operator >(BeatTiming a, BeatTiming b) => a.TotalSixteenths > b.TotalSixteenths;

    public bool IsOne { get => measure == 1 && beat == 1 && sixteenth == 1; }
}
