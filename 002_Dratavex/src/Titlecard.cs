/*
 * Shows a text card by fading all its UI children in, and on dismissal fades them out, deactivates
 * the card and continues the ink story. While the card is up, Mgr_PlayState is flagged as waiting
 * for the title card, and I_Disappear clears that flag. Outside play mode, Appear and Disappear
 * skip the fade coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Dratavex;

///<summary>
/// Any time we want to use an ascii titlecard
/// </summary>
public class Titlecard : MonoBehaviour
{
    [HideInInspector]
    public GameObject Prompt;

    public string Tag;

    [Tooltip("How fast it appears")]
    public float FadeInDuration = 0.2f;

    [Tooltip("How long it holds on screen")]
    public float OnScreenDuration = 3;

    [Tooltip("How fast it disappears")]
    public float FadeOutDuration = 1;

    [HideInInspector]
    public TextMeshProUGUI Text;

    public bool RequirePromptToDismiss;

    public AnimationCurve FadeInCurve;
    public AnimationCurve FadeOutCurve;

    private bool appearing;

    public void PromptSelected() {
        Disappear();

        Prompt.SetActive(false);
    }

    public void Awake() {
        // Activating the object for the first time runs Awake, so Appear raises appearing around
        // SetActive(true) to stop Awake hiding it again.
        if (!appearing)
            gameObject.SetActive(false); //Title cards always start off
    }

    public void Appear() {
        Prompt.SetActive(false);

        // Alpha is zeroed before activation so the card never shows at full opacity before the
        // fade starts.
        CoroutineAnimations.SetAllUIAlpha(GetComponent<RectTransform>(), 0f);

        appearing = true;
        gameObject.SetActive(true);
        appearing = false;

        if (Application.isPlaying)
            StartCoroutine(I_Appear());
    }

    public IEnumerator I_Appear() {
        Mgr_PlayState.Instance.WaitingForTitlecard = true;

        //Fade in!
        StartCoroutine(CoroutineAnimations.FullFadeAllChildrenRectTransform(false, GetComponent<RectTransform>(), FadeInDuration, FadeInCurve));
        yield return new PausableWaitForSeconds(FadeInDuration + 0.1f);
    }

    public void Disappear() {
        if (!Application.isPlaying) {
            gameObject.SetActive(false);
        } else {
            StartCoroutine(I_Disappear());
        }
    }

    public IEnumerator I_Disappear() {
        //Fade out!
        StartCoroutine(CoroutineAnimations.FullFadeAllChildrenRectTransform(true, GetComponent<RectTransform>(), FadeOutDuration, FadeOutCurve));
        yield return new PausableWaitForSeconds(FadeOutDuration + 0.1f);
        // The wait outlasts the fade by 0.1 s, so the card is hidden only after it is fully
        // transparent; the flag reset and the story continuation follow.
        gameObject.SetActive(false);

        Mgr_PlayState.Instance.WaitingForTitlecard = false;

        InkMaster.ActiveInstance.Continue(); //Continue after title card has disappeared 
    }
}
