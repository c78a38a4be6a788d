/*
 * Drives a contact entry's alert. StartAlertAnimation shows the alert icon and starts a flash
 * coroutine that, each cycle, pulses the icon's colour toward white and its scale up to 1.3 along
 * AlertBumpCurve. SilenceAlert clears AlertActive and hides the icon, so the running cycle
 * finishes and no new one begins. A second coroutine raises the button by up to 50 units along the
 * same curve and loops the same way. SwitchToThisContact hands this contact's panel to the phone
 * system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scr_ContactsButton : MonoBehaviour
{
    public Scr_ContactPanel contactPanel;

    public GameObject alertIcon;
    public Color unselectedFontColor;
    public Color highlightColor;
    public Color transparent;
    public AudioClip clickSound;
    public AudioClip alertSound;
    public AnimationCurve AlertBumpCurve;

    public enum ContactTypes { Single, Multiple }
    public ContactTypes ContactType;

    public Image Highlight;
    public Image Grey;

    public bool AlertActive;
    public float AlertBumpDuration = 1.5f;

    public void StartAlertAnimation()
    {
        AlertActive = true;
        alertIcon.SetActive(true);
        StartCoroutine(LoopAlertFlash());
    }

    public void SilenceAlert()
    {
        AlertActive = false;
        alertIcon.SetActive(false);
    }

    public void SwitchToThisContact()
    {
        // The panel's GameObject name is passed as the contact key.
        Mgr_Phone.PhoneSystem.SwitchContact(contactPanel.name, false);
    }

    IEnumerator LoopAlertBump()
    {
        float time = 0f;
        // Maps elapsed time onto the curve's 0..1 range: with the default 1.5 s duration, 0.75 s
        // evaluates the curve at 0.5.
        float evalFactor = 1f / AlertBumpDuration;
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 startPos = rect.anchoredPosition;
        float bumpSize = 50f;

        while (time <= AlertBumpDuration)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            float t = AlertBumpCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, startPos.y + (bumpSize * t));

            yield return new WaitForEndOfFrame();
        }

        rect.anchoredPosition = startPos;

        // Restarting itself at the end is what makes the bump loop, and clearing AlertActive stops
        // it after the current cycle.
        if (AlertActive) StartCoroutine(LoopAlertBump());
    }

    IEnumerator LoopAlertFlash()
    {
        float time = 0f;
        float evalFactor = 1f / AlertBumpDuration;

        RectTransform alertRect = alertIcon.GetComponent<RectTransform>();
        Image alertImg = alertIcon.GetComponent<Image>();
        Color A = alertImg.color;
        Color B = Color.white;

        while (time <= AlertBumpDuration)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            float t = AlertBumpCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            alertImg.color = Color.Lerp(A, B, t);
            // At t = 1, the icon colour is fully white and its scale is 1.3 on every axis.
            alertRect.localScale = new Vector3(1f + (0.3f * t), 1f + (0.3f * t), 1f + (0.3f * t));

            yield return new WaitForEndOfFrame();
        }

        if (AlertActive) StartCoroutine(LoopAlertFlash());
    }
}
