using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// A camera zoom beat; a start beat and an end beat bound one zoom.
/// </summary>
public class BeatmapZoomBeat : BeatmapBeat
{
    public bool StartBeat;
    public string ViewID;
    /// <summary>
    /// Whether or not this beat is one for starting or ending the zoom.
    /// </summary>
    public bool EndBeat => !StartBeat;
    public float Scale;
    public Easing.Ease Ease;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeatmapZoomBeat()
    { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float OrthoSizeToScale(float orthoSize)
    {
        // Scale and ortho size are inverses around FinalHeight. If FinalHeight were 10, an ortho
        // size of 5 would give a scale of 2. An ortho size of zero divides by zero.
        return Dratavex.RectLeague.FinalHeight / orthoSize;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float ScaleToOrthoSize(float scale)
    {
        // Inverse of OrthoSizeToScale, so converting one way and then back returns the input.
        return Dratavex.RectLeague.FinalHeight / scale;
    }
}
