using UnityEngine;

[System.Serializable]
public class PerformanceAnimationSetting
{
    /// <summary>
    /// BeatFrame is the only field below that the game is documented to read.
    /// </summary>
    public string AnimationName;

    /// <summary>
    /// Frame where the popping-tails beat should happen in-game; leave 0 to ignore
    /// </summary>
    public int BeatFrame;

    /// <summary>
    /// Test notes - not used
    /// </summary>
    public string Notes;

    /// <summary>
    /// Not used - intended to help decide which tail an animation has
    /// </summary>
    public int TrackIndex;
    
    /// <summary>
    /// Not used - intended to be the incremental amount of frames between the BeginningFrame and EndingFrame
    /// </summary>
    public int Frames;
    
    public override string ToString()
    {
        var notesStr = string.IsNullOrEmpty(Notes) ? "" : $",  [{Notes}]";
        // Example: "idle,  Beat: 12  Track:  0". The notes are appended only when they are not
        // empty.
        return $"{AnimationName},  Beat: {BeatFrame}  Track:  {TrackIndex}{notesStr}";
    }
}
