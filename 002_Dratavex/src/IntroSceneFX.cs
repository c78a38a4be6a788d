/*
 * Plays the intro once. After waitAtBlack seconds it triggers the onAppear animations on the
 * object named "KO_OPlogo", then waits waitAfterDRATAVEX seconds and does the same for "presents".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroSceneFX : MonoBehaviour
{
    public float waitAtBlack = 1f;
    public float waitAfterDRATAVEX = 0.3f;

    private void Start()
    {
        StartCoroutine(CallIntroEffects());
    }

    private void Update()
    {
       
    }


    IEnumerator CallIntroEffects()
    {
        yield return new WaitForSeconds(waitAtBlack);
        // GameObject.Find returns null when no active object has that name, and reading .transform
        // on null throws.
        Scr_EvaluateAnimationCurve.CheckForAnimsToCall(AnimationInfos.WhenToShow.onAppear,GameObject.Find("KO_OPlogo").transform);
        yield return new WaitForSeconds(waitAfterDRATAVEX);
        Scr_EvaluateAnimationCurve.CheckForAnimsToCall(AnimationInfos.WhenToShow.onAppear, GameObject.Find("presents").transform);
    }
}
