/*
 * Animates a phone contact's message container sliding out, in, open and closed. Each public
 * animation method sets a start position, puts a new SimpleTween in tweenPos and raises one flag;
 * Update then moves the container's anchoredPosition from that tween each frame and clears the
 * flag when it finishes. Fades run beside the slides as coroutines on the container's CanvasGroup.
 * The two entering coroutines first wait out the swap and header timings, then reveal the
 * container and call InkMaster.ActiveInstance.Continue(false).
 */
using System.Collections;
using System.Collections.Generic;
using Ink.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Helper_Ink;
using Dratavex;


[RequireComponent(typeof(RectTransform))]
public class Scr_ContactPanel : MonoBehaviour
{

    public string contactName;
    public Scr_PhoneMsgController messageController;
    public Transform messageContainer;
    /// <summary>
    /// Easing curve passed to each canvas group fade started here.
    /// </summary>
    public AnimationCurve FadeCurve;

    private RectTransform rect;
    private Image[] childImages;
    /// <summary>
    /// Enabled only for social media panels; the Enable and Disable methods fetch it again when
    /// still unset, so they work even before Start has run.
    /// </summary>
    private TouchpadAndJoystickScroller scroller;
    private TextMeshProUGUI[] childText;

    /// <summary>
    /// tweenPos is shared by every slide, so starting a new animation replaces the running one.
    /// </summary>
    private SimpleTween tweenPos, tweenFade;

    /// <summary>
    /// Update runs only the first branch, in the order out, in, close, open, whose flag is set
    /// while tweenPos is active.
    /// </summary>
    private bool animatingInEmpty, animatingInFull, animatingOut, animatingClose, animatingOpen; //kind of silly that this is multiple bools but whatever

    public bool isSocialMedia;
    
    /// <summary>
    /// All timings are in seconds.
    /// </summary>
    float openTime = .25f;
    float closeTime = (1f / 6f);
    float promptTime = .25f;
    float swapOutTime = (1f / 6f);
    float waitBtwenOldNewHeaders = (1f/3);
    float headerSlideInTime = .25f;
    float waitBtwnHeaderEmptyChatSlidein = (2f/15);
    float waitBtwnHeaderFullChatSlidein = (4f/60);
    float fullChatFadeInTime = (3f/60);
    float fullChatSlideInTime = (2f/15);
    
    /// <summary>
    /// Slide distances in anchored units: horizontal for swapping threads, vertical for opening and
    /// closing.
    /// </summary>
    float posShiftH = 280f;
    float posShiftV = 100f;

    void Start()
    {
        rect = GetComponent<RectTransform>();
        scroller = GetComponent<TouchpadAndJoystickScroller>();
        if (!isSocialMedia) scroller.enabled = false;
    }

    public void Update()
    {
        if (animatingOut && tweenPos.active)
        {
            // Moves left from 0 toward -280; at a fraction of 0.5 the container sits at -140.
            var xTweenFrac = posShiftH * tweenPos.getFrac(false);
            messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(-xTweenFrac, 0);
            
            if (tweenPos.Finished)
            {
                animatingOut = false;
                messageContainer.transform.localScale = Vector3.one;
                messageContainer.GetComponent<RectTransform>().anchoredPosition = Vector2.zero; //standard position
                // Once slid out, the whole panel is deactivated, not just the container.
                gameObject.SetActive(false);
            }
        }
        else if (animatingInFull && tweenPos.active)
        {
            var xTweenFrac = posShiftH * tweenPos.getFrac(false);
            
            // Slides from 280 at the start down toward 0.
            messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(posShiftH - xTweenFrac, 0);

            if (tweenPos.Finished)
            {
                animatingInFull = false;
                messageContainer.transform.localScale = Vector3.one;
                messageContainer.GetComponent<RectTransform>().anchoredPosition = Vector2.one;
            }
        }
        else if (animatingClose && tweenPos.active)
        {
            var yTweenFrac = posShiftV * tweenPos.getFrac(false);
            // Goes from 100 down toward 0 over closeTime.
            messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, posShiftV - yTweenFrac);

            if (tweenPos.Finished)
            {
                animatingClose = false;
                messageContainer.GetComponent<RectTransform>().anchoredPosition = Vector2.one;
            }
        }
        else if (animatingOpen && tweenPos.active)
        {
            var yTweenFrac = posShiftV * tweenPos.getFrac(false);
            // Rises from -100 toward 0 over openTime.
            messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -posShiftV + yTweenFrac);

            if (tweenPos.Finished)
            {
                animatingOpen = false;
                messageContainer.GetComponent<RectTransform>().anchoredPosition = Vector2.one;
            }
        }
    }

    public void DisableScroller()
    {
        if(!scroller)scroller = GetComponent<TouchpadAndJoystickScroller>();
        scroller.enabled = false;
    }
    
    public void EnableScroller()
    {
        if(!scroller)scroller = GetComponent<TouchpadAndJoystickScroller>();
        scroller.enabled = true;
    }
    
    public void AnimateOut()
    {
        DisableScroller();
        
        // The true flag is used for the outgoing fades here, false for the incoming one.
        StartCoroutine(CoroutineAnimations.FadeCanvasGroup(true, messageContainer.GetComponent<CanvasGroup>(), swapOutTime, FadeCurve));
        
        // Starts from the resting spot, so the slide out always begins at 0.
        messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
        tweenPos = new SimpleTween(swapOutTime);
        tweenPos.startIn(0f);
        animatingOut = true;
    }

    
    public void AnimateIn()
    {
        //need to wait animation between old and new so we can set a new messagecontainer before animating in
        messageContainer.gameObject.SetActive(false);

        // A container that already has messages gets the slide plus a fade-in; an empty one is
        // shown opaque at once.
        if (messageContainer.childCount > 0)
        {
            StartCoroutine(AnimateInAfter());
        }
        else //if this is the first time using this contact thread
        {
            StartCoroutine(AnimateInEmpty());   //directly jump to inky after.
        }

    }

    IEnumerator AnimateInAfter()
    {
        
        // Total wait is 1/6 + 1/3 + 0.25 + 4/60, about 0.82 s.
        yield return new PausableWaitForSeconds(swapOutTime);
        
        yield return new PausableWaitForSeconds(waitBtwenOldNewHeaders);
        
        yield return new PausableWaitForSeconds(headerSlideInTime);
        
        yield return new PausableWaitForSeconds(waitBtwnHeaderFullChatSlidein);
        
        messageContainer.gameObject.SetActive(true);
        // Parked 280 to the right so the Update branch for animatingInFull can slide it back.
        messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(posShiftH, 0f, 0f);

       tweenPos = new SimpleTween(fullChatSlideInTime);
       tweenPos.startIn(0f);
       animatingInFull = true;

       // The fade lasts 0.05 s, well inside the roughly 0.13 s slide.
       StartCoroutine(CoroutineAnimations.FadeCanvasGroup(false, messageContainer.GetComponent<CanvasGroup>(), fullChatFadeInTime, FadeCurve));
       
       // The story advances only after the container is visible and moving.
       InkMaster.ActiveInstance.Continue(false);
    }
    
    IEnumerator AnimateInEmpty()
    {
        yield return new PausableWaitForSeconds(swapOutTime);
        
        yield return new PausableWaitForSeconds(waitBtwenOldNewHeaders);
        
        yield return new PausableWaitForSeconds(headerSlideInTime);
        
        // This shorter header gap uses 2/15 instead of 4/60, making the total about 0.88 s.
        yield return new PausableWaitForSeconds(waitBtwnHeaderEmptyChatSlidein);
        
        messageContainer.gameObject.SetActive(true);
        messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(posShiftH, 0f, 0f);
        
        tweenPos = new SimpleTween(fullChatSlideInTime);
        tweenPos.startIn(0f);
        // Reuses the full-chat flag and duration, so the slide matches the non-empty case; only
        // the fade differs.
        animatingInFull = true;
        
        //render it immediately as opaque
        var thisCanvasGroup = messageContainer.GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 1f;
        
       InkMaster.ActiveInstance.Continue(false);
    }

    public IEnumerator AnimateOpen()
    {
        messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -posShiftV); //"open" position
        tweenPos = new SimpleTween(openTime);
        tweenPos.startIn(0f);
        animatingOpen = true;
        
        //render it immediately as opaque
        var thisCanvasGroup = messageContainer.GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 1f;
        

        // A zero-length wait; the slide itself continues in Update.
        yield return new PausableWaitForSeconds(0);
    }

    public IEnumerator AnimateClose()
    {
        
        messageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0); //standard position
        tweenPos = new SimpleTween(closeTime);
        tweenPos.startIn(0f);
        animatingClose = true;

        // Fades out over the same 1/6 s as the slide.
        StartCoroutine(CoroutineAnimations.FadeCanvasGroup(true, messageContainer.GetComponent<CanvasGroup>(), closeTime, FadeCurve));

        // 0.6 s is longer than closeTime, so the slide and fade end before the phone exits.
        yield return new PausableWaitForSeconds(.6f);
        UIUtil.ExitPhone();
    }
}
