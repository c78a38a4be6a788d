using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// A beat that triggers a slam.
/// </summary>
public class BeatmapSlamBeat : BeatmapBeat
{
    /// <summary>
    /// Whether or not the catcher should hide when the slam is triggered.
    /// </summary>
    public bool HideCatcherOnSlam;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeatmapSlamBeat()
    { }
}
