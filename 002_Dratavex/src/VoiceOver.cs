/*
 * Pauses and resumes its AudioSource on the play-state events, and hands voice clips to a sibling
 * AudioCtrl to play.
 */
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Persistent VoiceOver utility that helps with playing VO clips as streams. Used by Scr_LipSynch.
/// </summary>
public class VoiceOver : MonoBehaviour
{
    public AudioSource source;
    private bool VOisPlaying; //convenience for onStart

    /// <summary>
    /// Set only when the source was actually playing at pause time, so unpausing never restarts a
    /// source that was already stopped.
    /// </summary>
    bool paused = false;

    AudioCtrl xfader;

    void Start()
    {
        Mgr_PlayState.Instance.onPause += OnPause;
        Mgr_PlayState.Instance.onUnPause += OnUnPause;
    }

    void OnDestroy() {
        // The guard covers the case where the play-state manager is already gone during teardown.
        if (Mgr_PlayState.Instance != null) {
            Mgr_PlayState.Instance.onPause -= OnPause;
            Mgr_PlayState.Instance.onUnPause -= OnUnPause;
        }
    }

    void OnPause() {
        if (source.isPlaying) {
            source.Pause();
            paused = true;
        }
    }

    void OnUnPause() {
        if (paused) {
            paused = false;
            source.UnPause();
        }
    }

    public void PlayVOClip(AudioClip clip) {
        // The AudioCtrl is looked up once, on this same GameObject, the first time a clip is
        // played.
        if (xfader == null) {
            xfader = GetComponent<AudioCtrl>();
        }

        xfader.PlayNextClip(clip, 0.1f, false);
    }
}
