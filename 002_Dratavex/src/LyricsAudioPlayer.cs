/*
 * Creates a pool of audio sources under a child object, one for each lyric line, and hands each
 * selected lyric's clip to the audio clock on the matching source. Setup must run before StopAll
 * or ScheduleAudioPlayback, because both of them index _sources.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

public class LyricsAudioPlayer : MonoBehaviour
{
    public bool _initialized;
    public AudioSource[] _sources;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(int numSources)
    {
        // Guards against a second Setup: the call logs an error and keeps the existing sources.
        if (_initialized)
        {
            Debug.LogError("LyricsAudioPlayer already initialized");
            return;
        }

        // The sources live on their own child object parented to this transform.
        GameObject audioSourceParentObject = new GameObject("LyricsAudioSource");
        audioSourceParentObject.transform.SetParent(transform);

        _sources = audioSourceParentObject.AddComponents<AudioSource>(numSources);
        for (int i = 0; i < _sources.Length; i++)
        {
            AudioSource audioSource = _sources[i];
            // Each source only plays when scheduled, ignores doppler, and takes priority 0, which
            // Unity treats as the most important.
            audioSource.playOnAwake = false;
            audioSource.dopplerLevel = 0;
            audioSource.priority = 0;
        }

        _initialized = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopAll()
    {
        for (int i = 0; i < _sources.Length; i++)
        {
            _sources[i].Stop();
            // Clearing the clip after Stop drops the reference to the last scheduled lyric.
            _sources[i].clip = null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScheduleAudioPlayback(Lyric[] selectedLyrics, AudioClock audioClock)
    {
        // Lyric i is always scheduled on source i, so _sources must be at least as long as
        // selectedLyrics. A lyric with no clip is skipped and leaves its source idle.
        for (int i = 0; i < selectedLyrics.Length; i++)
        {
            if (selectedLyrics[i].AudioClip == null)
                continue;
            audioClock.Schedule(
                selectedLyrics[i].AudioClip,
                selectedLyrics[i].AudioDspTimeFromPerformanceStart,
                volume: 1.0f,
                pitch: 1.0f,
                audioSource: _sources[i]
            );
        }
    }
}
