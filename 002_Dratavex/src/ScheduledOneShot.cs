using UnityEngine;

public class ScheduledOneShot
{
    /// <summary>
    /// AudioClip to play. 
    /// </summary>
    public AudioClip clip;

    /// <summary>
    /// Volume level to play clip. (0 - 1, 1 = max volume).
    /// </summary>
    public float level;

    /// <summary>
    /// Delayed time on the dsp AudioClock to play this clip.
    /// </summary>
    public double time;
    /// <summary>
    /// Set by AudioClock.Update once played, so the item is removed after that loop.
    /// </summary>
    public bool disposed;
}
