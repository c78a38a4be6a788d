using UnityEngine;

/// <summary>
/// Easing functions. Each takes the start value, the end value and t (0 to 1) and returns the
/// eased value between them: t 0 gives start, t 1 gives end.
/// </summary>
public static class Easing
{
    public enum Ease
    {
        Linear,
        EaseOutCubic,
        EaseOutSine,
        EaseInOutSine,
    }

    public delegate float Function(float start, float end, float t);

    public static float Linear(float start, float end, float t)
    {
        return Mathf.Lerp(start, end, t);
    }

    /// <summary>
    /// Fast at first, slowing to a stop: 1 - (1 - t)^3.
    /// </summary>
    public static float EaseOutCubic(float start, float end, float t)
    {
        t--;
        end -= start;
        return end * (t * t * t + 1) + start;
    }

    /// <summary>
    /// A quarter sine wave: fast at first, slowing to a stop.
    /// </summary>
    public static float EaseOutSine(float start, float end, float t)
    {
        end -= start;
        return end * Mathf.Sin(t * (Mathf.PI * 0.5f)) + start;
    }

    /// <summary>
    /// A half cosine wave: slow at both ends, fastest in the middle.
    /// </summary>
    public static float EaseInOutSine(float start, float end, float t)
    {
        end -= start;
        return -end * 0.5f * (Mathf.Cos(Mathf.PI * t) - 1) + start;
    }
}
