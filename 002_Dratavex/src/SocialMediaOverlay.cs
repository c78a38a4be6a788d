/*
 * Animates a popup post. On start it slides up by PopInBumpAmount along PopInCurve. StartTimer
 * drains a fill-image countdown sized to the text length, and when the countdown empties, the
 * popup fades every child image and text along FadeOutCurve and then destroys itself. All three
 * coroutines stall while the play state is paused and resume where they stopped. FadeOutIn starts
 * the same fade with a new duration.
 */
using System.Collections;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SocialMediaOverlay : MonoBehaviour
{
    public float baseWaitTime = 2f;
    public float waitTimePerChar = 0.05f;

    public float PopInDuration = 0.5f;
    public float PopInBumpAmount = 50;
    public AnimationCurve PopInCurve;

    public float FadeOutDuration = 0.8f;
    public AnimationCurve FadeOutCurve;

    public Image Timer;

    public Image blurImg;

    public void Start()
    {
        StartCoroutine(PopIn());
    }


    public void StartTimer(string content)
    {
        Timer.fillAmount = 0;
        // For example, 40 characters with the default settings give 40 × 0.05 + 2 = 4 seconds.
        float waitTime = content.Length * waitTimePerChar + baseWaitTime;
        StartCoroutine(TimerCountDown(waitTime));
    }

    IEnumerator TimerCountDown(float duration)
    {
        float time = 0;

        while (time <= duration)
        {
            while (Mgr_PlayState.IsPaused()) yield return new WaitForEndOfFrame();
            float t = time / duration;
            Timer.fillAmount = 1 - t;
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Debug.Assert(Timer.fillAmount <= 0.01f, "Timer image fill amount is nonzero at end of wait time");
        // Snaps to empty because the last frame's fill can end slightly above zero.
        Timer.fillAmount = 0;
        StartCoroutine(FadeOut());
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }

    public void FadeOutIn(float time)
    {
        FadeOutDuration = time;
        StartCoroutine(FadeOut());
    }
    IEnumerator FadeOut()
    {
        // The first button found is made non-interactive so it cannot be clicked during the fade.
        GetComponentInChildren<Button>().interactable = false;
        Image[] childImages = GetComponentsInChildren<Image>();
        TextMeshProUGUI[] childText = GetComponentsInChildren<TextMeshProUGUI>();

        float time = 0;
        // Multiplying by this maps elapsed time onto 0 to 1 on the curve; for example, 0.4 s of a
        // 0.8 s fade evaluates the curve at 0.5.
        float evalFactor = 1f / FadeOutDuration;
        while (time <= FadeOutDuration)
        {
            while (Mgr_PlayState.IsPaused()) yield return new WaitForEndOfFrame();
            float curveT = 0;
            curveT = FadeOutCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;
            foreach (Image img in childImages)
            {
                // Alpha is 1 minus the curve value, so a curve rising from 0 to 1 fades from
                // opaque to clear; the colour channels are kept.
                img.color = new Color(img.color.r, img.color.g, img.color.b, 1 - curveT);
            }
            foreach (TextMeshProUGUI tmp in childText)
            {
                tmp.faceColor = new Color(tmp.color.r, tmp.color.g, tmp.color.b, 1 - curveT);
            }
            yield return new WaitForEndOfFrame();
        }
        DestroyThis();
    }

    IEnumerator PopIn()
    {
        float time = 0;
        float evalFactor = 1f / PopInDuration;

        RectTransform t = GetComponent<RectTransform>();
        Vector2 startPos = t.anchoredPosition;

        while (time <= PopInDuration)
        {
            while (Mgr_PlayState.IsPaused()) yield return new WaitForEndOfFrame();
            float curveT = 0;
            curveT = PopInCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;
            t.anchoredPosition = new Vector2(t.anchoredPosition.x, startPos.y + PopInBumpAmount * curveT);
            yield return new WaitForEndOfFrame();
        }
        // Sets the final offset exactly, since the last loop step can stop short of the full bump.
        t.anchoredPosition = new Vector2(t.anchoredPosition.x, startPos.y + PopInBumpAmount);
    }

    public void Blur()
    {
        if (!blurImg.gameObject.activeInHierarchy)
        {
            blurImg.gameObject.SetActive(true);
        }
        // Sizes the blur to this popup's rect, scaled up by 0.1 percent.
        blurImg.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta * 1.001f;
    }
}
