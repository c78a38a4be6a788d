/*
 * Fades in a prompt after a delay unless one of the listed buttons has already been submitted, and
 * fades it out once one is. Start launches the delay coroutine and hooks every button's onSubmit.
 * Update moves the CanvasGroup alpha toward the target state each frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ExperimentWithInputsPrompt : MonoBehaviour
{
    [Header("References")] public CanvasGroup canvasGroup;

    public List<RewiredActionButtonDownListener> buttons;

    [Header("Tweaks")] public float timeBeforePrompt;

    public float fadeInTime;
    public float fadeOutTime;

    public bool hasActionTriggered;
    public bool delayExpired;

    public bool canPrompt
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this.delayExpired && !this.hasActionTriggered;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Awake()
    {
        // The prompt starts hidden, so nothing shows before the delay ends.
        this.canvasGroup.alpha = 0f;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Start()
    {
        this.StartCoroutine(this.WaitForDelay());
        foreach (var button in this.buttons) button.onSubmit.AddListener(this.OnSubmit);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnSubmit()
    {
        // This flag is never cleared here, so after one submit the prompt stays faded out.
        this.hasActionTriggered = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update()
    {
        if (!this.canPrompt)
        {
            // Alpha falls by 1/fadeOutTime per unscaled second. A fadeOutTime of 0.25 takes alpha
            // from 1 to 0 in a quarter second, even while time is paused.
            if (this.canvasGroup.alpha > 0f)
                this.canvasGroup.alpha = Mathf.MoveTowards(this.canvasGroup.alpha, 0f,
                    Time.unscaledDeltaTime / this.fadeOutTime);

            return;
        }

        if (this.canvasGroup.alpha < 1f)
            this.canvasGroup.alpha = Mathf.MoveTowards(this.canvasGroup.alpha, 1f,
                Time.unscaledDeltaTime / this.fadeInTime);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IEnumerator WaitForDelay()
    {
        // WaitForSeconds counts scaled time, while the fades use unscaled time. The wait also
        // includes fadeInTime on top of timeBeforePrompt.
        yield return new WaitForSeconds(this.timeBeforePrompt + this.fadeInTime);

        this.delayExpired = true;
    }
}
