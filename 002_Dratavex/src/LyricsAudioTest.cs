/*
 * Provides test hooks for the audio clock. Awake builds three sources on a child object, and each
 * test method logs the clock's sample-start and current DSP times before it plays or schedules a
 * clip. TestA plays through AudioScriptable, while TestB and TestC look a clip up by name in
 * AudioClips and schedule it. StopAll stops everything the clock scheduled.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

public class LyricsAudioTest : MonoBehaviour
{
    public AudioClock AudioClock;
    public int _flip;
    public AudioSource[] AudioSources;
    public AudioClip[] AudioClips;
    public double PrefetchTime;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _flip = 0;
        // PrefetchTime starts at -1, and _flip starts at 0.
        PrefetchTime = -1;

        GameObject audioSourceParentObject1 = new GameObject("MusicVideoAudioSource");
        audioSourceParentObject1.transform.SetParent(transform);
        // The object was just created and carries only a Transform, so GetComponents returns an
        // empty array and the branch below always adds three sources.
        AudioSources = audioSourceParentObject1.GetComponents<AudioSource>();
        if (AudioSources.Length == 0)
        {
            AudioSources = audioSourceParentObject1.AddComponents<AudioSource>(3);
            // The loop bound is the fixed count of three that was just added.
            for (int i = 0; i < 3; i++)
            {
                AudioSource audioSource = AudioSources[i];
                audioSource.playOnAwake = false;
                audioSource.dopplerLevel = 0;
                audioSource.priority = 0;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestA()
    {
        Debug.Log(AudioClock._SampleStartPositionDSP);
        Debug.Log(AudioClock.NowDSP);

        AudioScriptable.Get("bwa_bm_louder_realkick").Play();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestB()
    {
        Debug.Log(AudioClock._SampleStartPositionDSP);
        Debug.Log(AudioClock.NowDSP);

        // The out argument writes the source the clock reports into slot 0 of AudioSources,
        // replacing whatever source was stored there.
        AudioClock.Schedule(GetClip("bwa_bm_serum180snare"), 0.0, 0.9375, out AudioSources[0]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TestC()
    {
        Debug.Log(AudioClock._SampleStartPositionDSP);
        Debug.Log(AudioClock.NowDSP);
        // This matches TestB but schedules with both time arguments at 0.0.
        AudioClock.Schedule(GetClip("kiss"), 0.0, 0.0, out AudioSources[0]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopAll()
    {
        AudioClock.StopScheduledClips();
    }

    /// <summary>
    /// Searches AudioClips by exact name, and the first match wins. A miss logs an error and
    /// returns null, which TestB and TestC still pass to Schedule.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AudioClip GetClip(string name)
    {
        for (int i = 0; i < AudioClips.Length; i++)
        {
            if (AudioClips[i].name == name)
                return AudioClips[i];
        }
        Debug.LogError("Couldn't find clip called " + name);
        return null;
    }
}
