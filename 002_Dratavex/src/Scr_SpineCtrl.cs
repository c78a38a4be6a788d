/*
 * Wraps the SkeletonAnimation on this object. It plays named animations, checks whether an
 * animation exists in the skeleton data, and freezes and restores animation speed when the shared
 * play state pauses and resumes. OnEnable hooks the Spine state events and the play-state
 * callbacks, and OnDisable and OnDestroy unhook them. OnPause saves the current time scale in
 * timeScale before zeroing it, and OnUnPause writes that value back.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

[ExecuteInEditMode]
public class Scr_SpineCtrl : MonoBehaviour
{
    public SkeletonAnimation spineAnim;
    private float timeScale;
    // Frames left to acumulate.
    private int frameCountDown;
    private float animDuration;

    private void Start()
    {
        // Start replaces any inspector reference with this object's component. If there is none,
        // it logs the name and an error, and OnPause, OnUnPause and CheckForAnimation then return
        // early.
        spineAnim = GetComponent<SkeletonAnimation>();

        if (spineAnim == null)
        {
            Debug.Log(name);
            Debug.LogError("spine anim is empty");
            return;
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable only an inspector-assigned reference
        // is seen. The Spine handlers are hooked only if its state already exists.
        if (spineAnim != null)
        {
            if (spineAnim.state != null)
            {
                spineAnim.state.Event += HandleEvent;
                spineAnim.state.Start += delegate (TrackEntry trackEntry) {
                };
                spineAnim.state.End += delegate (TrackEntry trackEntry) {
                };
                spineAnim.state.Complete += delegate (TrackEntry trackEntry) {
                    HandleComplete(trackEntry);
                };
            }
        }

        // These subscriptions are not null-checked, so Mgr_PlayState.Instance must exist whenever
        // this component is enabled.
        Mgr_PlayState.Instance.onPause += new Mgr_PlayState.OnPause(OnPause);
        Mgr_PlayState.Instance.onUnPause += new Mgr_PlayState.OnUnPause(OnUnPause);
    }

    private void OnDisable()
    {
        if (spineAnim != null)
        {
            if (spineAnim.state != null)
            {
                spineAnim.state.Event -= HandleEvent;
            }
        }

        if (Mgr_PlayState.Instance != null)
        {
            Mgr_PlayState.Instance.onPause -= new Mgr_PlayState.OnPause(OnPause);
            Mgr_PlayState.Instance.onUnPause -= new Mgr_PlayState.OnUnPause(OnUnPause);
        }
    }

    private void OnDestroy()
    {
        if (Mgr_PlayState.Instance != null)
        {
            Mgr_PlayState.Instance.onPause -= new Mgr_PlayState.OnPause(OnPause);
            Mgr_PlayState.Instance.onUnPause -= new Mgr_PlayState.OnUnPause(OnUnPause);
        }
    }

    void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
    }

    public void PlayAnim(string name, bool loop, int trackID = 0)
    {
        if (spineAnim == null)
        {
            spineAnim = GetComponent<SkeletonAnimation>();
        }

        if (spineAnim.AnimationState == null)
        {
            // this happens when first asking for the animation call in awake
            // see if awake was the cause
            spineAnim.Awake();

            if (spineAnim.AnimationState == null)
            {
                // forget it
                return;
            }
        }

        Debug.Assert(spineAnim.AnimationState != null, this);
        // Under ExecuteInEditMode this method can run in the editor, but animations are only set
        // in play mode.
        if (Application.isPlaying)
        {
            try
            {
                TrackEntry tEntry = spineAnim.AnimationState.SetAnimation(trackID, name, loop);
                if (!loop)
                {
                    // A non-looping entry's end is pinned to the animation's full duration.
                    tEntry.AnimationEnd = tEntry.Animation.Duration;
                }
            }
            catch (System.ArgumentException e)
            {
                // Argument errors from SetAnimation, such as an unknown name, are logged rather
                // than passed to the caller.
                Debug.LogError("Error setting animation: " + e.Message + ".");
            }
        }
    }

    /// <summary>
    /// test if animation exists
    /// </summary>
    /// <param name="animName"></param>
    /// <returns>if missing skeleton data return false</returns>
    public bool CheckForAnimation(string animName)
    {
        if (animName == null)
        {
            return false;
        }

        if (spineAnim == null)
        {
            Debug.Log("missing spine anim");
            return false;
        }

        if (spineAnim.skeletonDataAsset == null)
        {
            // The message reads the grandparent's name, so this object needs at least two
            // ancestors when data is missing.
            Debug.Log("missing skeleton data asset " + gameObject.name + transform.parent.parent.name);
            return false;
        }

        if (spineAnim.skeletonDataAsset.skeletonData == null)
        {
            Debug.Log("missing skeleton data on" + gameObject.name + transform.parent.parent.name);
            return false;
        }

        if (spineAnim.skeletonDataAsset.skeletonData.FindAnimation(animName) == null)
        {
            return false;
        }
        return true;
    }

    public void OnPause()
    {
        if (spineAnim == null || spineAnim.AnimationState == null)
            return;
        // Saves the speed for OnUnPause before freezing the animation at zero.
        timeScale = spineAnim.AnimationState.TimeScale;
        spineAnim.AnimationState.TimeScale = 0;
    }

    public void OnUnPause()
    {
        if (spineAnim == null || spineAnim.AnimationState == null)
            return;
        // Writes back the speed saved by the last OnPause; before any pause, timeScale holds its
        // default of 0.
        spineAnim.AnimationState.TimeScale = timeScale;
    }

    void HandleComplete(TrackEntry trackEntry)
    {
    }
}
