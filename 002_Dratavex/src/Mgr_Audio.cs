using UnityEngine;
using Rewired;
using Dratavex;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Special Mgr that leaves the persistant VO and lipsynch objects alone.
/// This object is instanced during the main menu scene and destroyed at intro-act5 scene
/// </summary>
public class Mgr_Audio : MonoBehaviour
{
    public VoiceOver VoiceOver;
    public Scr_LipSynch LipSynchCtrl;
    
    private static Mgr_Audio instance;
    public AudioCtrl mainMusicCtrl;
    public AudioCtrl mainAmbienceCtrl;
    public AudioCtrl mainOneshotCtrl;

    Mgr_Audio() {
    }

    public static Mgr_Audio Instance {
        get {
            // Lazily found, so the lookup works even before Awake has run.
            if (instance == null) {
                instance = FindObjectOfType<Mgr_Audio>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // Destroys only the component, not the object, and leaves instance on the existing
        // one.
        if ( instance != null && instance != this ) { Destroy(this); return; }
        instance = this;
    }
}
