using System.Collections;
using UnityEngine;

namespace Dratavex
{
    public static class Audio
    {
        // https://gamedev.stackexchange.com/questions/35259/unity-change-audiosources-volume-logarithmically
        public static float dBToVolume(float dB) // Hybrid solution to not getting audibly close to 0 at points on the same audio wave above 0 and below 0
        {
            return Mathf.Pow(10, 0.05f * dB);
        }

        /// <summary>
        /// Zero volume gives negative infinity, and 1E-05 maps to -100 dB.
        /// </summary>
        public static float VolumeTodB(float volume) // Do not use for volumes lower than 1E-05
        {
            return 20f * Mathf.Log10(volume);
        }

        // this IEnumerator should be used with a StartRoutine call on the parent object of the AudioSource
        public static IEnumerator StartFadeNaive(AudioSource audioSource, float duration, float targetVolume = 0f, bool ignorePause = false)
        {
            float currentTime = 0;
            float start = audioSource.volume;

            while (currentTime < duration)
            {
                if (!ignorePause && Mgr_PlayState.IsPaused())
                {
                    yield return null;
                }
                currentTime += Time.deltaTime;
                // currentTime can pass duration on the last frame, and Lerp clamps the value, so
                // the result ends exactly at targetVolume.
                audioSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
                yield return null;
            }
        }
    }
}
