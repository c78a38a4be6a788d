/*
 * Skips the intro on any key press or touch. It plays the flash timeline, waits half of that
 * timeline's duration with a pause-aware wait, then moves the intro timeline to its end so the cut
 * lands mid-flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class Helper_IntroSkipClick : MonoBehaviour
{
    public PlayableDirector introTimeline;
    public PlayableDirector flashTimeline;

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.anyKeyDown || Input.touchCount != 0)
        {
            StartCoroutine(SkipIntro());
        }
    }

    IEnumerator SkipIntro()
    {
        flashTimeline.Play();

        yield return new Dratavex.PausableWaitForSeconds((float)flashTimeline.duration / 2f);

        introTimeline.time = introTimeline.duration;
    }
}
