/*
 * Keeps a PlayableDirector on the same GameObject in step with the game's global pause. It
 * subscribes to the play-state pause events in Start and unsubscribes in OnDestroy. The beenPaused
 * flag means unpausing resumes only a timeline that this component paused itself.
 */
using UnityEngine;
using UnityEngine.Playables;

public class Helper_SupplementalTL : MonoBehaviour
{

    private PlayableDirector targetTL;
    private bool beenPaused;

    // Start is called before the first frame update
    void Start()
    {
        targetTL = GetComponent<PlayableDirector>();
        targetTL.stopped += OnPlayableDirectorStopped;

        Mgr_PlayState.Instance.onPause += OnPause;
        Mgr_PlayState.Instance.onUnPause += OnUnPause;
    }

    void OnDestroy()
    {
        // Released because this script is interfacing with game universal events managed in a different script.
        Mgr_PlayState.Instance.onPause -= OnPause;
        Mgr_PlayState.Instance.onUnPause -= OnUnPause;
        targetTL.stopped -= OnPlayableDirectorStopped;
    }

    void OnPause()
    {
        Debug.Log("hi");
        // A timeline that was already paused is left alone and not marked, so unpausing will not
        // restart it.
        if (targetTL.state != PlayState.Paused) {
            beenPaused = true;
            targetTL.Pause();
        }
    }

    void OnUnPause()
    {
        if (beenPaused) {
            beenPaused = false;
            targetTL.Play();
        }
    }

    void OnPlayableDirectorStopped(PlayableDirector dir) {
        if (dir == targetTL) {
            // Logs the time of the active InkMaster's director, not the time of the one that
            // stopped.
            double i = InkMaster.ActiveInstance.PlayableDir.time;
            Debug.Log("this guy eneded at " + i.ToString());
        }
    }



}
