/*
 * Base for components that drive a target object over time from a tween. Run creates the tween,
 * starts it after delay and enables the component; subclasses then read its fraction each Update,
 * apply EasingMethod and call AutoActivate. The target defaults to this object and the easing to
 * linear. Reverse, left to subclasses, swaps their start and end values.
 */
using System;
using UnityEngine;

public abstract class SimpleTweenTransform : MonoBehaviour
{
    public GameObject target;
    public float delay, duration;
    /// <summary>
    /// Stays null until Run, so subclass Updates skip all work before the first run.
    /// </summary>
    [NonSerialized] public SimpleTweenAlt tween;
    public Func<float, float, float, float> EasingMethod;
    // Auto-Activate
    [Header("These are intentionally distinct")]
    public bool activateTargetWhenTweening;
    public bool deactivateTargetWhenNotTweening;
    public bool adjustToShotTime;
    // Run
    [Header("If disabled, another script must call this component's Run() method")]
    public bool runAutomatically;
    public bool Pausable;
    public bool limitFrameRate;

    void Awake()
    {
        if (!target)
            target = this.gameObject;
    }
    void OnValidate()
    {
        // OnValidate is called in the editor when inspector values change.
        if (activateTargetWhenTweening || deactivateTargetWhenNotTweening)
        {
            if (target == gameObject)
            {
                Debug.LogWarning("An object cannot auto-deactivate itself because then its Update() wouldn't run.");
                activateTargetWhenTweening = deactivateTargetWhenNotTweening = false;
            }
        }
    }
    public virtual void Start()
    {
        // A Func field is not serialized by Unity, so easing must be assigned in code; without
        // this default, Update would call a null delegate.
        if (EasingMethod == null)
            EasingMethod = Easing.Linear;
        if (runAutomatically)
            Run();
    }

    protected void AutoActivate()
    {
        // Do only once per tween update
        var shouldBeActive = tween.Tweening;
        if (shouldBeActive && activateTargetWhenTweening)
        {
            if (!target.activeSelf)
                target.SetActive(true);
        }
        else if (!shouldBeActive && deactivateTargetWhenNotTweening)
        {
            if (target.activeSelf)
                target.SetActive(false);
        }
    }
    public void Run()
    {
        tween = new SimpleTweenAlt(duration);
        tween.limitFrameRate = limitFrameRate;
        tween.startIn(delay);
        // Re-enabling is needed because subclasses disable themselves when a tween finishes.
        enabled = true;
        AutoActivate();
    }

    public abstract void Reverse();
}
