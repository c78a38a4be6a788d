using UnityEngine;
/// <summary>
/// Used to assist with attempts at adding Tweening into non-Monobehaviours.
/// </summary>
public struct SimpleTweenSwitchable
{
    public float startTime;
    public float duration;

    // This is a member is created so Tweening and AutoTweening never need to interact directly.
    public bool active;

    // Whether or not it's going to be affected buy pausing.
    public bool Pausemode;

    public bool Tweening { get { return active && MyTime >= startTime; } }
    public bool Finished { get { return MyTime > 0 && !active; } }

    public float MyTime
    {
        get
        {
            // With Pausemode false this reads GameTime.time, otherwise Time.time.
            if (!Pausemode)
                return GameTime.time;
            else
                return Time.time;
        }
    }

    public SimpleTweenSwitchable(float Duration, bool Pauseable)
    {
        duration = Duration;
        Pausemode = Pauseable;
        startTime = 0;
        active = false;
    }

    public void startIn(float delay)
    {
        // The start time is taken from the same clock MyTime reads, so delay and progress use one
        // time base.
        startTime = MyTime + delay;
        active = true;
    }

    public float getFrac(bool flipOutput = false)
    {
        float output = (MyTime - startTime) / duration;
        if (output > 1)
        {
            output = 1;
            // Hitting the end clears active, which makes Finished true on the next check.
            active = false;
        }
        if (output < 0)
        {
            // Clamped to 0 during the delay so easing never gets a negative fraction.
            output = 0;
        }
        if (flipOutput)
        {
            return 1 - output;
        }
        return output;
    }
}
