/*
 * A component to manage cross-faded playback
 * of two independent audio sources.
 */

using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps one source audible and one alternate; a crossfade fades in the alternate and then swaps
/// the two.
/// </summary>
public class AudioCtrl : MonoBehaviour
{
    public AudioSource sourceA; //audiosource 
    public AudioSource sourceB;

    private AudioSource currentSource;
    private AudioSource altSource;

    //only used when not told to define an ac
    public AnimationCurve standardCurve;

    //==========setter==========

    public AudioSource CurrentSource
    {
        get { return currentSource; }
    }

    public AudioSource AltSource
    {
        get { return altSource; }
    }

    //==========function==========
    //swaps which source is active
    public void SwitchSource()
    {
        if (currentSource == sourceA)
        {
            SwitchSource(sourceB);
        }
        else if (currentSource == sourceB)
        {
            SwitchSource(sourceA);
        }
        else
        {
            Debug.LogError("neither sources are active???", this);
        }
    }

    //tries to switch source to the passed in audiosource. sets our vars.
    private void SwitchSource(AudioSource newSource)
    {
        if (newSource == sourceA)
        {
            currentSource = sourceA;
            altSource = sourceB;
        }
        else if (newSource == sourceB)
        {
            currentSource = sourceB;
            altSource = sourceA;
        }
        else
        {
            Debug.LogError("did not pass in one of my controlled audiosources???", this);
        }
    }

    //sets our next clip given the clip passed in
    private void SetNextClip(AudioClip clip)
    {
        // Clears currentSource and then tests it, so the branch never runs; altSource must already
        // be set or this throws.
        currentSource = null;

        if (currentSource)
        {
            currentSource = sourceA;
            altSource = sourceB;
        }

        altSource.clip = clip;
    }

    //play next clip for default behavior (fadein alt/fade out current, etc.)
    public void PlayNextClip(AudioClip clip, float fadeDur, bool loop)
    {
        //invoking our overload with default var assignment.
        PlayNextClip(clip, fadeDur, standardCurve, 1, loop);
    }

    //play a clip on our alt source, with a custom gotovol and fade curve
    public void PlayNextClip(AudioClip clip, float fadeDur, AnimationCurve fadeCurve, float goToVol, bool loop)
    {
        // Before any switch both fields are null, so the first call uses A as current and B as the
        // one fading in.
        if (altSource == null)
        {
            //assign to allow us to play clips from animations while the thing hasn't been active. 
            altSource = sourceB;
            currentSource = sourceA;
        }

        //set our alt source
        altSource.clip = clip;
        altSource.loop = loop;

        //crossfade between the sources.
        XfadeSources(fadeDur, fadeCurve, fadeDur, fadeCurve, goToVol);
    }

    //cross-fades our two sources. fade out time, fade out curve, fade in time, fadein curve, final movment vol.
    private void XfadeSources(float fadeOutDur, AnimationCurve fadeOutCurve, float fadeInDur, AnimationCurve fadeInCurve, float fadeInVol)
    {
        StartCoroutine(FadeAudioSource(currentSource, fadeOutDur, fadeOutCurve, 0, false));
        altSource.volume = 0;
        altSource.Play();

        // Only the fade-in swaps the sources when it ends, so the roles change once per crossfade.
        StartCoroutine(FadeAudioSource(altSource, fadeInDur, fadeInCurve, fadeInVol, true));
    }

    //coroutine for doing that fancy fade. Also handles the fading in an alt source to take control.
    //takes a source, fade dur, fade curve list, endvol for fade, if we want to switch sources, if we want to wait to start this coroutine
    private IEnumerator FadeAudioSource(AudioSource source, float fadeDuration, AnimationCurve fadeCurve, float endVol, bool switchSource = false, float waitBeforeStarting = 0f, bool ignorePause = false)
    {
        float startVol = source.volume;
        float time = 0;

        yield return new WaitForSeconds(waitBeforeStarting);

        if (!source.isPlaying && endVol > 0)
        {
            source.Play();
        }

        while (time < fadeDuration)
        {
            if (!ignorePause)
            {
                // While paused the loop waits one extra frame, but time still advances on the
                // following pass.
                if (Mgr_PlayState.IsPaused())
                {
                    yield return null;
                }
            }

            //to use our animation curve, we need a value normalized to 0-1
            float normalTime = time / fadeDuration; //our time, over the total duration

            //we use this to evaluate the curve
            float evalFade = fadeCurve.Evaluate(normalTime);

            //gets a value between our start and endvols based on our evalfade value, which is based on our animationcurve.
            source.volume = Mathf.Lerp(startVol, endVol, evalFade);

            time += Time.deltaTime;
            yield return null;
        }
        
        //make sure we ended in the right place
        source.volume = endVol;

        //manage resources
        if (endVol == 0)
        {
            source.Stop();
        }

        //after stopping our music, switch to alt source
        if (switchSource)
        {
            SwitchSource();
        }
    }

    //fades in a clip indicated by argument
    public void FadeInClip(AudioClip clip, float fadeDuration, AnimationCurve fadeCurve, bool loop, float endVol)
    {
        //check to avoid queuing a clip we're already playing
        if (sourceA.isPlaying && sourceA.clip == clip || sourceB.isPlaying && sourceB.clip == clip)
        {
            //return stops method execution after this point.
            return;
        }

        AudioSource tempSource = sourceA;

        // The new clip goes to A unless A is busy; if both are playing, B's clip is replaced.
        if (sourceA.isPlaying)
        {
            tempSource = sourceB;
        }

        //make sure we're at the right stuff for fading in appropriately
        tempSource.volume = 0;
        tempSource.clip = clip;
        tempSource.loop = loop;

        //invoke our fader coroutine to fade this in
        StartCoroutine(FadeAudioSource(tempSource, fadeDuration, fadeCurve, endVol, false));
    }

    //fades out a clip indicated by argument
    public void FadeOutClip(AudioClip clip, float fadeDuration, AnimationCurve fadeCurve)
    {
        AudioSource tempSource = sourceA;

        // Picks A when it holds the clip, otherwise B; does nothing if neither holds it.
        if (sourceA.clip != clip)
        {
            if (sourceB.clip != clip)
            {
                return;
            }
            tempSource = sourceB;
        }

        StartCoroutine(FadeAudioSource(tempSource, fadeDuration, fadeCurve, 0f, false));
    }

    public void CutAll(float duration = 0.1f, float waitBeforeFading = 0, AnimationCurve curve = null)
    {
        // A zero or negative duration stops both sources at once, which also avoids dividing by
        // zero in the fade.
        if (duration <= 0)
        {
            CutAllImmediate();
        }
        else
        {
            if (curve == null)
            {
                curve = standardCurve;
            }

            StartCoroutine(FadeAudioSource(sourceA, duration, curve, 0f, false, waitBeforeFading));
            StartCoroutine(FadeAudioSource(sourceB, duration, curve, 0f, false, waitBeforeFading));
        }
    }

    public void CutAllImmediate()
    {
        sourceA.Stop();
        sourceB.Stop();
    }
}
