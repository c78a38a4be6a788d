using UnityEngine;
using Rewired;
using System.Linq;
using Dratavex;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent with everything anchored on it that makes sound.
/// </summary>
public class Mgr_AudioPersistant : MonoBehaviour
{
    public VoiceOver VoiceOver;
    public Scr_LipSynch LipSynchCtrl;
    
    private static Mgr_AudioPersistant instance;
    public AudioCtrl mainMusicCtrl1;
    public AudioCtrl mainMusicCtrl2;
    public AudioCtrl mainAmbienceCtrl1;
    public AudioCtrl mainAmbienceCtrl2;

    AudioListener audioListener;

    public static Mgr_AudioPersistant Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<Mgr_AudioPersistant>();
            }
            return instance;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        //I HAAATE AUDIOLISTENERS. they make me so mad. Only 1 listener can ever exist yyet you have to delete them from all present persistants.... thanks unity
        CheckForListeners();
    }

    private void CheckForListeners() {
        if (audioListener == null) {
            audioListener = GetComponent<AudioListener>();
        }

        foreach (AudioListener al in GameObject.FindObjectsOfType<AudioListener>()) {
            // Keeps this object's listener; every other one in the loaded scenes is removed, since
            // Unity allows only one active listener.
            if (al != audioListener && al.gameObject != Mgr_AudioPersistant.instance.gameObject) {
                Destroy(al);
            }
        }
    }

    void Awake()
    {
        //I think i dont need to do this imma be so mad if i get a new "listener exists in 2 objects bug"
        //it works but it leads to audiolisteners not getting destroyed as many times as it could, it'll get fixed the next load scene
        if (instance == null) { instance = this; }
        // A duplicate destroys its parent object, so this must sit under a parent or it throws.
        if (!(instance == this)) {
            Destroy(transform.parent.gameObject);
        }

        // Runs even on a duplicate; Destroy is deferred, so this still executes.
        CheckForListeners();
    }

    void OnEnable(){
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    
    void OnDisable(){
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
