/*
 * Scales the attached RectTransform uniformly on pointer down and up by sampling onClickAnim or
 * onReleaseAnim over animTime seconds, starting one coroutine per event. A coroutine stops as soon
 * as the pointer state no longer matches the event that started it, and OnEnable resets the scale
 * to one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_BasicAnim : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public AnimationCurve onClickAnim, onReleaseAnim;
    bool mouseDown;
    float evalReturn;

    public float animTime = 0.02f;

    RectTransform rt;

    void Start()
    {
        rt = GetComponent<RectTransform>();

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mouseDown = true;
        StartCoroutine(PlayAnim(mouseDown));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mouseDown = false;
        StartCoroutine(PlayAnim(mouseDown));
    }

    private void OnEnable()
    {
        if(rt == null)
        {
            rt = GetComponent<RectTransform>();
        }

        rt.localScale = Vector3.one;
    }


    IEnumerator PlayAnim(bool mouseCall)
    {
        float time = 0;
        // Maps elapsed seconds to curve time 0 to 1; with animTime 0.02, a time of 0.01 samples
        // the curve at 0.5.
        float evalFactor = 1 / animTime;
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
        }
        Vector3 startScale = rt.localScale;

        while (time <= animTime)
        {
            // Stops this run once the pointer state flips, so the newer coroutine alone drives the
            // scale.
            if (mouseCall == true && mouseDown == false || mouseCall == false && mouseDown == true)
            {
                break;
            }

            if (mouseCall == true)
            {
                evalReturn = onClickAnim.Evaluate(time * evalFactor);
            }
            else
            {
                evalReturn = onReleaseAnim.Evaluate(time*evalFactor);
            }

            // Time advances by whole frame deltas, so the last sample can fall past curve time 1.
            time += Time.deltaTime;

            rt.localScale = new Vector3(evalReturn, evalReturn, startScale.z);

            yield return new WaitForEndOfFrame();
        }
    }
}
