/*
 * Plays short clips on a fixed list of audio sources, using the first idle one, and pauses and
 * resumes them with the game. OnPause records the sources that are playing in pausedSources, and
 * OnUnpause resumes exactly those and clears the list. The pause handlers are subscribed while the
 * component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

public class OneShotAudioCtrl : MonoBehaviour
{
    [SerializeField]
    public List<AudioSource> audioSources;

    public List<AudioSource> pausedSources;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // An empty list is only logged. Play then finds no source, so every clip is dropped.
        if (audioSources.Count <= 0)
        {
            Debug.LogError("Add AudioSources to the " + gameObject.name + " OneShotAudio game object that it can play on.", this);
        }

        // pausedSources is created here, so it is available before any pause event arrives.
        pausedSources = new List<AudioSource>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Play(AudioClip clip, float volume = 1f, float panning = 0f)
    {
        // Sources are checked in list order, and the first idle one plays. If every source is busy
        // or the game is paused, nothing plays and nothing is reported.
        foreach (AudioSource n in audioSources)
        {
            if (!n.isPlaying && !MonoManager.current.IsPaused())
            {
                // Volume and pan are set on the source itself, so they remain until the next clip
                // played on that source.
                n.volume = volume;
                n.panStereo = panning;
                n.PlayOneShot(clip);
                return;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        MonoManager.OnPauseGame += OnPause;
        MonoManager.OnUnpause += OnUnpause;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        MonoManager.OnPauseGame -= OnPause;
        MonoManager.OnUnpause -= OnUnpause;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // These removals repeat OnDisable's. Removing a handler that is no longer subscribed
        // leaves the delegate unchanged.
        MonoManager.OnPauseGame -= OnPause;
        MonoManager.OnUnpause -= OnUnpause;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPause()
    {
        foreach (AudioSource audioSource in audioSources)
        {
            // Only sources playing at the moment of pause are recorded, so idle sources stay idle
            // on unpause.
            if (audioSource.isPlaying)
            {
                pausedSources.Add(audioSource);
                audioSource.Pause();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUnpause()
    {
        foreach (AudioSource audioSource in pausedSources)
        {
            audioSource.UnPause();
        }

        // The list is cleared so the next pause starts a fresh record.
        pausedSources.Clear();
    }
}
