/*
scr_evaluateanimationcurve.cs

Evaluates animation curves of several types to simulate tweening! Can be added to objects, can have multiple evaluates.

*/

using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Plays curve-driven tweens on this UI object; several may run at once, each as its own coroutine,
/// and they share startPos and startCol.
/// </summary>
public class Scr_EvaluateAnimationCurve : MonoBehaviour
{

    //private member variables
    private Vector3 startPos;

    //for reset
    private Color startCol;
    private Color startColFont;

    //==========Setter==========

    public Vector3 StartPos
    {
        set { startPos = value; }
        get { return startPos; }
    }

    //function to play an animation
    public void AnimationSetUp(AnimationInfos anim)
    {
        StartCoroutine(RunAnimation(anim, false));
    }

    //function to play an animation in reverse
    public void RevAnimationSetUp(AnimationInfos anim)
    {
        StartCoroutine(RunAnimation(anim, true));
    }

    public Color GetStartColor()
    {
        return startCol;
    }

    // Use this for initialization
    void Start()
    {
        //set the start pos to be able to revert
        if (GetComponent<BasicDialogueBox>() == null)
        {
            if (GetComponent<Scr_SpeechBoxController>() == null)
            {
                startPos = GetComponent<RectTransform>().anchoredPosition;
            }
        }
    }

    //coroutine to run a given animation. Animation can be played in reverse
    IEnumerator RunAnimation(AnimationInfos anim, bool rev)
    {
        float time = 0; //how long has this been playing

        // Maps elapsed seconds onto the curve's 0-1 domain, e.g. duration 0.5 gives a factor of 2,
        // so 0.25 s evaluates at 0.5. A zero duration gives an infinite factor.
        float evalFactor = 1.0f / anim.duration; //to evaluate our animation, which only accepts normalized values (0-1), we need a factor of our duration to times with the time
        
        //set our startPos if we are a basicdialoguebox or a speech box.
        //clunky code, don't like this.
        if (gameObject.GetComponent<BasicDialogueBox>() != null)
        {
            // Dialogue and speech boxes re-read their start position on every run because it can
            // change between shows, unlike the one captured in Start.
            startPos = gameObject.GetComponent<BasicDialogueBox>().StartPos;
        }
        else if (gameObject.GetComponent<Scr_SpeechBoxController>() != null)
        {
            startPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
        }

        if (anim.animType == AnimationInfos.AnimType.color || anim.animType == AnimationInfos.AnimType.opacity)
        {
            if (tag == "choiceBox" && transform.Find("Image").GetComponent<Image>() != null)
            {
                // The colour is read from the child "Image", which EvaluateType also writes to.
                startCol = transform.Find("Image").GetComponent<Image>().color;
            }
            else if (name == "NameTag")
            {
                startCol = transform.Find("Container/Image").GetComponent<Image>().color;
            }
            else if (GetComponent<Image>() != null)
            {
                startCol = GetComponent<Image>().color;
            }
            else
            {
                Debug.Log("there's no image on this thing that we're trying to animation color/opacity on!");
            }
        }

        // Uses <= and adds deltaTime after evaluating, so the last frame can sample past 1;
        // FinishCurve then snaps exactly to the end value.
        while (time <= anim.duration) //check the duration
        {
            //we track current eval so we can actually see where we are on the curve at any point.
            //and we need to eval our time in the present time window, based on the duration.
            float currentEval = 0;

            if (!rev)
            {
                currentEval = anim.curve.Evaluate(time * evalFactor);
            }
            else
            {
                // Runs the curve backwards, from 1 down to 0, using the same factor.
                currentEval = anim.curve.Evaluate((anim.duration * evalFactor) - (time * evalFactor));
            }

            time += Time.deltaTime;
            EvaluateType(anim, currentEval);

            yield return new WaitForEndOfFrame();
        }

        // Ensures the animation lands on the exact curve end even if the last frame overshot or
        // was skipped.
        FinishCurve(anim, rev);

        if (anim.whenToShow == AnimationInfos.WhenToShow.onHide)
        {
            // onHide animations assume a BasicDialogueBox on the same object; choice boxes hide
            // themselves, other boxes hide their parent.
            if (GetComponent<BasicDialogueBox>().boxType == BasicDialogueBox.bType.choice)
            {
                GetComponent<Scr_ChoiceBox>().ResetChoice();
                transform.gameObject.SetActive(false);
            }
            else
            {
                transform.parent.gameObject.SetActive(false);
            }
        }

        // Looping alternates direction, so a looped curve ping-pongs instead of jumping back to
        // its start.
        if (anim.loop == true)
        {
            if (rev == true)
            {
                AnimationSetUp(anim);
            }
            else
            {
                RevAnimationSetUp(anim);
            }
        }
    }

    void FinishCurve(AnimationInfos anim, bool rev)
    {
        //finish our eval.
        float finishEval = 0;

        if (!rev)
        {
            finishEval = anim.curve.Evaluate(1);
        }
        else
        {
            finishEval = anim.curve.Evaluate(0);
        }

        EvaluateType(anim, finishEval);
    }

    //when evaling, what do we do with the evaluate, based on animation type.
    void EvaluateType(AnimationInfos anim, float evalReturn)
    {
        // Position cases change only one axis and keep the other from the current position, so X
        // and Y tweens can run together.
        Vector3 currentPos = GetComponent<RectTransform>().anchoredPosition;

        switch (anim.animType)
        {
            case AnimationInfos.AnimType.scale:
                // The curve value is used directly as a uniform scale, so the curve should run in
                // scale units, e.g. 0 to 1.
                GetComponent<RectTransform>().localScale = new Vector3(evalReturn, evalReturn, evalReturn);
                break;
            case AnimationInfos.AnimType.positionX:
                GetComponent<RectTransform>().anchoredPosition = new Vector3(startPos.x + evalReturn, currentPos.y, currentPos.z);
                break;
            case AnimationInfos.AnimType.positionY:
                GetComponent<RectTransform>().anchoredPosition = new Vector3(currentPos.x, startPos.y + evalReturn, currentPos.z);
                break;
            case AnimationInfos.AnimType.rotationZ:
                GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, evalReturn);
                if (transform.Find("DropShadow") != null)
                {
                    // The drop shadow turns the opposite way by half the angle, e.g. 10 degrees
                    // gives -5.
                    transform.Find("DropShadow").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, -(evalReturn / 2));
                }
                break;
            case AnimationInfos.AnimType.color:
                if (tag == "choiceBox")
                {
                    transform.Find("Image").GetComponent<Image>().color = Color.Lerp(startCol, anim.goToCol, evalReturn);
                }
                else
                {
                    GetComponent<Image>().color = Color.Lerp(startCol, anim.goToCol, evalReturn);
                }
                break;
            case AnimationInfos.AnimType.opacity:


                // Opacity keeps the current RGB and sets only alpha, so it can run alongside a
                // colour tween.
                Color imgCol = Color.black;
                if (tag == "choiceBox")
                {
                    imgCol = transform.Find("Image").GetComponent<Image>().color;
                }
                else
                {
                    imgCol = GetComponent<Image>().color;
                }

                if (tag == "choiceBox")
                {
                    transform.Find("Image").GetComponent<Image>().color = new Color(imgCol.r, imgCol.g, imgCol.b, evalReturn);
                }
                else
                {
                    GetComponent<Image>().color = new Color(imgCol.r, imgCol.g, imgCol.b, evalReturn);
                }
                break;
            case AnimationInfos.AnimType.fontColor:
                // startColFont is never assigned here, so it stays at its default colour.
                GetComponentInChildren<TextMeshProUGUI>().color = Color.Lerp(startColFont, anim.goToCol, evalReturn);
                GetComponentInChildren<TextMeshProUGUI>().ForceMeshUpdate();
                break;
        }
    }

    //takes a whentoshow and then checks for any animations on the transform
    public static bool CheckForAnimsToCall(AnimationInfos.WhenToShow whenToShow, Transform t)
    {
        return CheckForAnimsToCall(whenToShow, false, t);
    }

    //alternate version with a bool if we want to reverse the animation.
    public static bool CheckForAnimsToCall(AnimationInfos.WhenToShow whenToShow, bool rev, Transform t)
    {
        int animsFound = 0;

        foreach (var animInfo in t.GetComponents<AnimationInfos>())
        {
            if (animInfo.whenToShow == whenToShow)
            {
                if (rev == false)
                {
                    t.GetComponent<Scr_EvaluateAnimationCurve>().AnimationSetUp(animInfo);
                    animsFound++;
                }
                else
                {
                    
                    t.GetComponent<Scr_EvaluateAnimationCurve>().RevAnimationSetUp(animInfo);
                    animsFound++;
                }
            }
        }

        if (animsFound == 0)
        {
            return false;
        }
        else
        {
            return true;
        }

    }
}
