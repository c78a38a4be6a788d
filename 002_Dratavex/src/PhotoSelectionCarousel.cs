/*
 * Runs a row of photo buttons where one is selected at a time. The C and V keys, a button press or
 * another script call Select, which shrinks and dims the old photo, enlarges and brightens the new
 * one, slides this strip so the new photo sits at its middle, and gives the button UI selection.
 * Each animation is a coroutine driven by curves and durations set in the inspector.
 * FinalizeSelection fades the photos out, the chosen one last, and then moves PostEpReport to its
 * next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PhotoSelectionCarousel : MonoBehaviour
{
    /// <summary>
    /// Order must match the photo buttons' sibling order, since SelectedViaButton indexes this
    /// array by sibling index; each entry is used as a RectTransform with a Button, an Outline and
    /// a Mask/MaskedPhoto child Image.
    /// </summary>
    public Transform[] Options = new RectTransform[3];
    /// <summary>
    /// Null until the first Select, which is why no deselect animation runs on that first call.
    /// </summary>
    RectTransform selectedPhoto;
    RectTransform rt;

    public AnimationCurve ShiftCurve;
    public float ShiftDuration;
    public AnimationCurve FadeCurve;
    public float FadeDuration;

    /// <summary>
    /// Stays 0 until the first Select changes it.
    /// </summary>
    int selectedIndex;

    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // C steps forward and V steps back by one option.
        if (Input.GetKeyDown(KeyCode.C))
        {
            CycleSelection(1);
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            CycleSelection(-1);
        }
    }

    /// <summary>
    /// Moves one step with no wraparound: with three options, index 2 plus 1 gives 3, which is out
    /// of range, so nothing happens.
    /// </summary>
    public void CycleSelection(int direction)
    {
        int newIndex = selectedIndex + direction;

        // Cap and return if its out of bounds
        if (newIndex < 0 || newIndex >= Options.Length)
        {
            return;
        }
        Select(newIndex);
    }

    /// <summary>
    /// Called when you select outside of using the buttons
    /// </summary>
    /// <param name="button"></param>
    public void SelectedViaButton(RectTransform button)
    {
        // The button's position among its siblings becomes the Options index.
        Select(button.GetSiblingIndex());
    }

    /// <summary>
    /// Centers on the selected button, puts outline focus on it
    /// </summary>
    /// <param name="i">which button</param>
    public void Select(int i)
    {
        // Deselect runs only when a photo was already selected and the index changes; it animates
        // the old photo from the fixed 1200 size back toward 1000.
        if (i != selectedIndex && selectedPhoto != null)
        {
            StartCoroutine(DeselectAnimations(selectedPhoto));
        }
        selectedIndex = i;
        // Comparing the photo itself, not the index, means picking the current photo again replays
        // nothing, while a first Select(0) still runs because selectedPhoto starts null.
        if (selectedPhoto != Options[i].GetComponent<RectTransform>())
        {
            selectedPhoto = Options[i].GetComponent<RectTransform>();
            // Starts the grow animation, then the strip shift, then gives the Button UI selection
            // so keyboard or controller navigation starts from it.
            StartCoroutine(SelectAnimations(selectedPhoto));

            // Update Visual Focus
            ChangeVisualFocus(selectedPhoto.GetComponent<RectTransform>());

            // UI
            selectedPhoto.GetComponent<Button>().Select();
        }
    }



    /// <summary>
    /// visually focus on whatever photo is selected
    /// </summary>
    /// <param name="newFocus">RectTransform of the new focus (child of a button)</param>
    public void ChangeVisualFocus(RectTransform newFocus)
    {
        float currentPos = newFocus.anchoredPosition.x;
        // Target x that centers the photo: with the strip 3000 wide and the photo at x 2500,
        // moveAmount is 1500 - 2500 = -1000, which ShiftContactBar uses as the strip's new x.
        float moveAmount = GetComponent<RectTransform>().sizeDelta.x / 2 - currentPos;


        StartCoroutine(ShiftContactBar(moveAmount, newFocus));
    }

    /// <summary>
    /// Slides this strip's x to moveTo over 0.4 seconds while the curve is sampled at time /
    /// ShiftDuration; y is kept as it is.
    /// </summary>
    IEnumerator ShiftContactBar(float moveTo, RectTransform focus)
    {
        // VARIABLES
        float shiftTime = .4f;

        // rt may still be null if this runs before Start.
        if (rt == null)
        {
            rt = this.GetComponent<RectTransform>();
        }
        Vector2 endPos = new Vector2(moveTo, rt.anchoredPosition.y);
        Vector2 startPos = rt.anchoredPosition;

        float time = 0;
        float evalFactor = 1 / ShiftDuration;
        // Total travel: from x 0 to moveTo -1000 it is 1000, and x = 0 - 1000 × curve value
        // reaches -1000 when the curve gives 1.
        float bumpSize = startPos.x - endPos.x;

        while (time <= shiftTime)
        {
            // When paused, the pass waits one extra frame and then carries on with its step.
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            float animProportion = 0;

            animProportion =
                ShiftCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            rt.anchoredPosition = new Vector2(startPos.x - bumpSize * animProportion, rt.anchoredPosition.y);

            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact end, since the last sampled time may not reach the curve's end.
        rt.anchoredPosition = endPos;
    }

    /// <summary>
    /// Starts the closing fade; PostEpReport advances about 1.4 seconds later.
    /// </summary>
    public void FinalizeSelection()
    {
        StartCoroutine(FadeAll());
    }

    IEnumerator FadeAll()
    {
        // This loop variable hides the rt field; every option except the selected one starts
        // fading at once.
        foreach (RectTransform rt in Options)
        {
            if (rt != selectedPhoto)
            {
                StartCoroutine(FadeOut(rt));
            }
        }
        // WaitForSeconds counts scaled time and does not consult Mgr_PlayState.
        yield return new WaitForSeconds(0.4f);
        StartCoroutine(FadeOut(selectedPhoto));
        yield return new WaitForSeconds(1f);
        // Moves the post-episode sequence on from the photo screen.
        PostEpReport.Instance.AdvanceStep();
    }


    /// <summary>
    /// Sets alpha to 1 minus the FadeCurve value over FadeDuration for images under the Mask child,
    /// for all text, and for outlines, which also darken toward black.
    /// </summary>
    IEnumerator FadeOut(RectTransform rt)
    {
        Image[] childImages = rt.transform.Find("Mask").GetComponentsInChildren<Image>();
        TMPro.TextMeshProUGUI[] childText = rt.GetComponentsInChildren<TMPro.TextMeshProUGUI>();

        Outline[] outlines = rt.GetComponentsInChildren<Outline>();

        float time = 0;
        float evalFactor = 1 / FadeDuration;

        while (time <= FadeDuration)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            float animProportion = 0;

            animProportion =
                FadeCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;
            foreach (Image img in childImages)
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, 1 - animProportion);
            }
            foreach (TMPro.TextMeshProUGUI txt in childText)
            {
                // Alpha goes into faceColor while RGB is copied from the text's color.
                txt.faceColor = new Color(txt.color.r, txt.color.g, txt.color.b, 1 - animProportion);
            }
            foreach (Outline outline in outlines)
            {
                outline.effectColor = new Color(1-animProportion, 1-animProportion, 1-animProportion, 1 - animProportion);
            }
            yield return new WaitForEndOfFrame();
        }
        // Forces images and text to alpha 0 after the loop; outlines keep their last sampled
        // value.
        foreach (Image img in childImages)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        }
        foreach (TMPro.TextMeshProUGUI txt in childText)
        {
            txt.faceColor = new Color(txt.color.r, txt.color.g, txt.color.b, 0);
        }
    }



    /// <summary>
    /// Grows the photo from 1000 to 1000 + 200 × curve, lifts the MaskedPhoto tint from 0.7 by 0.3
    /// × curve and spreads the outline to 8 × curve; with the curve ending at 1 this gives 1200,
    /// full white and 8. The loop runs for FadeDuration but samples ShiftCurve at time /
    /// ShiftDuration.
    /// </summary>
    IEnumerator SelectAnimations(RectTransform t)
    {
        Vector2 startSize = new Vector2(1000, 1000);
        float sizeShift = 200;

        Outline outlineTarget = t.GetComponent<Outline>();
        float outlineShift = 8;

        Image colorTarget = t.Find("Mask/MaskedPhoto").GetComponent<Image>();
        float colorShift = 0.3f;

        float time = 0;
        float evalFactor = 1 / ShiftDuration;

        while (time <= FadeDuration)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            float animProportion = 0;

            animProportion = ShiftCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            t.sizeDelta = new Vector2(startSize.x + sizeShift * animProportion, startSize.y + sizeShift * animProportion);
            colorTarget.color = new Color(0.7f + animProportion * colorShift, 0.7f + animProportion * colorShift, 0.7f + animProportion * colorShift, 1);
            outlineTarget.effectDistance = new Vector2(animProportion * outlineShift, animProportion * outlineShift);



            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Mirror of SelectAnimations: size 1200 toward 1000, tint 1 toward 0.7 and outline 8 toward 0,
    /// always starting from these fixed values whatever the photo's current state.
    /// </summary>
    IEnumerator DeselectAnimations(RectTransform t)
    {
        Vector2 startSize = new Vector2(1200, 1200);
        float sizeShift = -200;

        Outline outlineTarget = t.GetComponent<Outline>();
        float outlineShift = -8;

        Image colorTarget = t.Find("Mask/MaskedPhoto").GetComponent<Image>();
        float colorShift = -0.3f;

        float time = 0;
        float evalFactor = 1 / ShiftDuration;

        while (time <= FadeDuration)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            float animProportion = 0;

            animProportion = ShiftCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            t.sizeDelta = new Vector2(startSize.x + sizeShift * animProportion, startSize.y + sizeShift * animProportion);
            colorTarget.color = new Color(1 + animProportion * colorShift, 1 + animProportion * colorShift, 1 + animProportion * colorShift, 1);
            outlineTarget.effectDistance = new Vector2(8 + animProportion * outlineShift, 8 + animProportion * outlineShift);
            yield return new WaitForEndOfFrame();
        }
    }
}
