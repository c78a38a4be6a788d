/*
 * Freezes this object's Animator while the game is paused. On Start it grabs the Animator and
 * subscribes to the play-state pause and unpause events, and on destroy it unsubscribes if that
 * manager still exists.
 */
using UnityEngine;

public class ANIM_PauseListener : MonoBehaviour
{
    Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
        Mgr_PlayState.Instance.onPause += OnPause;
        Mgr_PlayState.Instance.onUnPause += OnUnPause;
    }

    private void OnDestroy()
    {
        if (Mgr_PlayState.Instance)
        {
            Mgr_PlayState.Instance.onPause -= OnPause;
            Mgr_PlayState.Instance.onUnPause -= OnUnPause;
        }
    }

    void OnPause()
    {
        anim.enabled = false;
    }

    void OnUnPause()
    {
        anim.enabled = true;
    }

    void Update()
    {
        
    }
}
