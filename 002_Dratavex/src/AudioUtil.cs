/*
 * Coroutine that fades an AudioSource's volume linearly from its current level to a target over a
 * duration, then sets the target exactly; zero duration sets it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioUtil
{
    public static IEnumerator StartFade(AudioSource source, float duration, float targetVolume)
    {
        float currentTime = 0;
        float start = source.volume;

        while (currentTime < duration)
        {
            source.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            currentTime += Time.deltaTime;
            yield return null; // wait a frame between volume steps
        }

        source.volume = targetVolume;
    }
}
