/*
 * Loops a dice-roll demo, in edit mode too, as a chain of timed phases: countdown meter, vignette
 * fade, die growth, damped spin, then a random number fading in. A phase waits at -1 until the
 * previous phase stamps its start time, so Update both draws the phases and triggers the next one.
 * FreshDemo resets the chain with a new spin axis and number.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;



[ExecuteInEditMode]
public class DiceAnim : MonoBehaviour
{
    #region Properties

    private float countdownStartTime;
    private const float countdownTimerLength = 4;
    private float chooseStartTime;
    private const float chooseLength = .5f;
    private float toBigStartTime;
    private const float toBigLength = .5f;
    private float rollStartTime;
    private const float rollLength = 4;
    private float numberStartTime;
    private const float beforeNumberLength = 3.2f;
    private const float numberFadeLength = .4f;
    private const float afterFadeLength = 1;

    private Quaternion spinAxis;

    #endregion






    #region Inspector

    public Transform dieTransform;
    public Material dieMat;

    public Transform outlineMeterTransform;
    public Material outlineMeterMat;

    public TextMeshProUGUI numberField;

    #endregion






    private void FreshDemo()
    {
        spinAxis = Quaternion.Euler(0, 0, Random.Range(0f, 360));
        // The integer Random.Range excludes its upper bound, so this gives 1 to 20.
        numberField.text = Random.Range(1, 21).ToString();
        countdownStartTime = GameTime.time;
        chooseStartTime = -1;
        toBigStartTime = -1;
        rollStartTime = -1;
        numberStartTime = -1;
        // Calling Update at once applies the reset state without waiting a frame.
        Update();
    }

    private void OnEnable()
    {
        FreshDemo();
    }

    private void Update()
    {
        //countdown
        float countdownProgress = 0;
        // A positive start time marks a phase as running, and -1 marks it as waiting.
        if (countdownStartTime > 0)
        {
            float elapsedSeconds = (GameTime.time - countdownStartTime) / countdownTimerLength;
            countdownProgress = Mathf.Clamp01(elapsedSeconds);
            // The choose phase begins at 40% of the four-second countdown, 1.6 seconds in, so the
            // fade overlaps the meter.
            if (elapsedSeconds > 0.4 && chooseStartTime < 0)
                chooseStartTime = GameTime.time;
        }
        outlineMeterMat.SetFloat("_CountdownProgress", countdownProgress);

        //fade black vignette from die
        float fadeProgress = 0;
        if (chooseStartTime > 0)
        {
            float elapsedSeconds = (GameTime.time - chooseStartTime) / chooseLength;
            fadeProgress = Mathf.Clamp01(elapsedSeconds);
            if (elapsedSeconds > 1 && toBigStartTime < 0)
                toBigStartTime = GameTime.time;
        }
        dieMat.SetFloat("_FadeProgress", fadeProgress);

        float toBigAmount = 0;
        if (toBigStartTime > 0)
        {
            float elapsedSeconds = (GameTime.time - toBigStartTime) / toBigLength;
            // Squaring eases the growth in, so halfway through the phase the size has made a
            // quarter of its change.
            toBigAmount = Mathf.Pow(Mathf.Clamp01(elapsedSeconds), 2);
            if (elapsedSeconds > 1 && rollStartTime < 0)
                rollStartTime = GameTime.time;
        }

        //die to big
        outlineMeterTransform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1.02f, toBigAmount);
        dieTransform.localScale = Vector3.one * Mathf.Lerp(10, 20, toBigAmount);

        Quaternion rotationFromRest = Quaternion.identity;

        if (rollStartTime > 0)
        {
            float elapsedSeconds = (GameTime.time - rollStartTime) / rollLength;
            float rollProgress = Mathf.Clamp01(elapsedSeconds);

            //die roll
            float halfWave = Mathf.Cos(Mathf.PI + Mathf.Pow(rollProgress, 4) * 100) * Mathf.Pow(1 - rollProgress, 4);
            float smallBounce = Mathf.Pow(1 - rollProgress, 4);
            float spinAmount = 1000 * smallBounce * halfWave;
            // Wrapping the Y rotation between the inverse of spinAxis and spinAxis turns the spin
            // axis about Z by the random angle.
            rotationFromRest *= Quaternion.Inverse(spinAxis);
            rotationFromRest *= Quaternion.Euler(0, spinAmount, 0);
            rotationFromRest *= spinAxis;

            if (elapsedSeconds > 1 && numberStartTime < 0)
                numberStartTime = GameTime.time;
        }

        rotationFromRest *= Quaternion.Euler(7, 0, 0);
        rotationFromRest *= Quaternion.Euler(90, 90, 0);
        transform.localRotation = rotationFromRest;

        //number
        Color numberColor = new Color(1, 1, 1, 0);
        if (numberStartTime > 0)
        {
            float elapsedSeconds = (GameTime.time - numberStartTime) / numberFadeLength;
            numberColor.a = Mathf.Clamp01(elapsedSeconds);

            // Elapsed is measured in 0.4-second fade units here, so the demo restarts 1.2 seconds
            // after the number begins to appear.
            if(elapsedSeconds > 3)
                FreshDemo();
        }
        numberField.color = numberColor;
    }
}
