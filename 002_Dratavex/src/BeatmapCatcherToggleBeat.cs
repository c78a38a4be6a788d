using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// A beat that can show or hide the beat catcher and the slam catcher separately.
/// </summary>
public class BeatmapCatcherToggleBeat : BeatmapBeat
{
    public enum Action
    {
        /// <summary>
        /// Show the catcher.
        /// </summary>
        Show = -1,

        /// <summary>
        /// Hide the catcher.
        /// </summary>
        Hide = 1,

        /// <summary>
        /// Don't change the catcher.
        /// </summary>
        None = 0
    }

    /// <summary>
    /// Each catcher has its own action, so one can be shown while the other is left unchanged.
    /// </summary>
    public Action ActionBeatCatcher;
    public Action ActionSlamCatcher;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeatmapCatcherToggleBeat()
    { }
}
