using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// A camera pan beat; a start beat and an end beat with the same view bound one pan.
/// </summary>
public class BeatmapPanBeat : BeatmapBeat
{
    public bool StartBeat;
    public string ViewID;
    /// <summary>
    /// Whether or not this beat is one for starting or ending the pan.
    /// </summary>
    public bool EndBeat => !StartBeat;
    public Vector3 Position;
    public Easing.Ease Ease;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeatmapPanBeat()
    { }
}
