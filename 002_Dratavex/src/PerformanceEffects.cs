/*
 * Plays short screen effects: a camera zoom pulse across every view and a chromatic aberration
 * flash. Each kind keeps its running coroutine in a property, so a new pulse stops the old one
 * instead of stacking, and camera pulses can be switched off.
 */
using System.Collections;
using UnityEngine;

public class PerformanceEffects : MonoBehaviour
{
    public ViewController ViewController;
    public WholeShotChromaticAberrationPseudograb ChromaticAberration;

    public IEnumerator CameraPulseCoroutine { get; private set; }
    private bool _cameraPulsesEnabled = true;

    public void CameraPulse(float startScale, float endScale, float duration, Easing.Function easing)
    {
        if (CameraPulseCoroutine != null)
        {
            // The old pulse stops even when pulses are disabled, leaving the cameras at whatever
            // size it had reached.
            StopCoroutine(CameraPulseCoroutine);
        }
        if(!_cameraPulsesEnabled) {return;}
        
        CameraPulseCoroutine = CameraPulseRoutine(startScale, endScale, duration, easing);
        StartCoroutine(CameraPulseCoroutine);
    }

    IEnumerator CameraPulseRoutine(float startScale, float endScale, float duration, Easing.Function easing)
    {
        float t = 0;
        while (t < duration) {
            if(Mgr_PlayState.IsPaused())
            {
                // When paused, the loop only waits for the end of the frame before carrying on
                // with the step, so t still advances.
                yield return new WaitForEndOfFrame();
            }
            float x = t / duration;
            float s = easing(startScale, endScale, x);
            foreach (View view in ViewController.Views)
            {
                // Dividing by the scale shrinks the view: at 1.04 the size is about 96 percent of
                // FinalHeight, a slight zoom in.
                view.Cam.orthographicSize = Dratavex.RectLeague.FinalHeight / s;
            }
            t += Time.deltaTime;
            yield return null;
        }
        // The last pass of the loop may stop short of x = 1, so the end scale is set exactly here.
        foreach (View view in ViewController.Views)
        {
            view.Cam.orthographicSize = Dratavex.RectLeague.FinalHeight / endScale;
        }
    }

    /// <summary>
    /// Disabling can also snap the cameras back to the unscaled size, and it stops any pulse in
    /// progress; enabling only lets later pulses run.
    /// </summary>
    public void CameraPulsesEnabled(bool enabled, bool resetZoom = false)
    {
        _cameraPulsesEnabled = enabled;
        if(!enabled)
        {
            if(resetZoom)
            {
                foreach (View view in ViewController.Views)
                {
                    view.Cam.orthographicSize = Dratavex.RectLeague.FinalHeight;
                }
            }
            if(CameraPulseCoroutine != null)
            {
                StopCoroutine(CameraPulseCoroutine);
                CameraPulseCoroutine = null;
            }
        }
    }

    public IEnumerator ChromaticCoroutine { get; private set; }

    public void ChromaticAberrationPulse(float intensity, float duration, float splitValue = 0.25f)
    {
        if (ChromaticCoroutine != null)
        {
            StopCoroutine(ChromaticCoroutine);
        }
        
        ChromaticCoroutine = ChromaticAberrationPulseRoutine(intensity, duration, splitValue);
        StartCoroutine(ChromaticCoroutine);
    }
    
    IEnumerator ChromaticAberrationPulseRoutine(float intensity, float duration, float splitValue)
    {
        float t = 0;
        while (t < duration) {
            if(Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }
            float x = t / duration;
            // Intensity rises linearly to its peak over the first splitValue share of the
            // duration, then falls to zero: with 0.25 over 0.25 seconds it peaks at about 0.0625
            // seconds.
            if (x < splitValue)
            {
                float y = x / splitValue;
                ChromaticAberration.Intensity = Easing.Linear(0f, intensity, y);
            }
            else
            {
                float y = (x - splitValue) / (1 - splitValue);
                ChromaticAberration.Intensity = Easing.Linear(intensity, 0f, y);
            }
            t += Time.deltaTime;
            yield return null;
        }
        ChromaticAberration.Intensity = 0;
    }
}
