using UnityEngine;
/// <summary>
/// Used to assist with attempts at adding Tweening into non-Monobehaviours.
/// </summary>
public struct SimpleTweenPaused
{
    public float startTime;
    public float duration;

    // This is a member is created so Tweening and AutoTweening never need to interact directly.
    public bool active;

    /// <summary>
    /// Tweening stays false until startTime is reached, so a positive delay holds the tween at
    /// rest.
    /// </summary>
    public bool Tweening { get { return active && MyTime >= startTime; } }
    /// <summary>
    /// Finished needs MyTime above zero, so an unstarted tween at time zero is not treated as done.
    /// </summary>
    public bool Finished { get { return MyTime > 0 && !active; } }

    public float MyTime
    {
        get
        {
            // Uses Time.time, which keeps advancing while the game is paused.
            return Time.time;
        }
    }

    public SimpleTweenPaused(float Duration)
    {
        duration = Duration;
        startTime = 0;
        active = false;
    }

    public void startIn(float delay)
    {
        startTime = MyTime + delay;
        active = true;
    }

    public float getFrac(bool flipOutput = false)
    {
        // Dividing by a zero duration gives infinity or NaN; infinity clamps to 1 and ends the
        // tween at once.
        float output = (MyTime - startTime) / duration;
        if (output > 1)
        {
            output = 1;
            // Reading the fraction past its end is what clears active and so sets Finished.
            active = false;
        }
        if (output < 0)
        {
            output = 0;
        }
        if (flipOutput)
        {
            return 1 - output;
        }
        return output;
    }
}
