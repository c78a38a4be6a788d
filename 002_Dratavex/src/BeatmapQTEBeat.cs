/*
 * Defines the data for a timed button prompt, holding a face button, text, position, lead-in and
 * line count, and maps face buttons to and from the single letters A, B and C.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class BeatmapQTEBeat : BeatmapBeat
{
    public Dratavex.FaceButton FaceButton;
    public int LinesOut;
    public string Text;
    public Vector2 Position;
    public float LeadIn;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeatmapQTEBeat()
    { }

    /// <summary>
    /// The match is exact and case-sensitive, so "a", an empty string or null all fall to the
    /// default and give FaceButton.None.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Dratavex.FaceButton FaceFromString(string face)
    {
        switch (face)
        {
            case "A":
                return Dratavex.FaceButton.A;
            case "B":
                return Dratavex.FaceButton.B;
            case "C":
                return Dratavex.FaceButton.C;
            default:
                return Dratavex.FaceButton.None;
        }
    }

    /// <summary>
    /// This reverses FaceFromString for A, B and C. Every other value, None included, gives an
    /// empty string, which FaceFromString turns back into None.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string StringFromFace(Dratavex.FaceButton face)
    {
        switch (face)
        {
            case Dratavex.FaceButton.A:
                return "A";
            case Dratavex.FaceButton.B:
                return "B";
            case Dratavex.FaceButton.C:
                return "C";
            default:
                return "";
        }
    }
}
