/*
 * Returns a value between rangeMin and rangeMax that is driven by noise. Game time is floored to
 * twelve steps per second, so the value changes in discrete jumps.
 */
using Dratavex;
using UnityEngine;

public class LayerEffectFlicker : MonoBehaviour
{
    public float rangeMax = 1;
    public float rangeMin;
    public float speed = 1;
    public float seedOffset;

    public float getCurrentFlicker() {
        var flicker = Math.slowNoise(Mathf.Floor(GameTime.time * 12) * speed + seedOffset) * 0.5f + 0.5f;
        flicker = 1f - Mathf.Pow(flicker, 0.5f);
        return rangeMin + flicker * (rangeMax - rangeMin);
    }
}
