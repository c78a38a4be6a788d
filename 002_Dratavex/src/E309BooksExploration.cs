/*
 * Drives a bookshelf inspection minigame through four states: Browsing, Opening, Reading and
 * Closing. While browsing, a cursor over hit zones fades an outline in and out and switches the
 * zones' outline contributors. Pressing cross on a fully outlined zone pulls that shelf book
 * forward, loads its cover and description, and tweens into a reading overlay. Pressing circle
 * while reading runs the tweens back, restores the book's sort order and shelf effect, and returns
 * to browsing. SimpleTweens advanced in MinigameUpdate carry the fades, slides and prompts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class E309BooksExploration : Scr_MinigameControl
{
    /// <summary>
    /// Indexed by each hit zone's dataIndex; the same index also picks the description key.
    /// </summary>
    [SerializeField]
    private BookData[] bookData;
    /// <summary>
    /// Sort order given to the chosen shelf book while it is pulled out; the book's own order is
    /// saved in shelfBookSortOrder and restored when browsing resumes.
    /// </summary>
    [SerializeField]
    private int bookOutSortOrder;
    [Header("Shelf Book Data")]
    [SerializeField]
    private AnimationCurve bookScaleCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField]
    private AnimationCurve bookDisplaceCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [Header("Book Inspection Settings")]
    [SerializeField]
    private AnimationCurve bookCoverHeightCurve;
    [SerializeField]
    private Color bookHiddenTint;
    [SerializeField]
    private AnimationCurve descriptionHeightCurve;

    /// <summary>
    /// Drives the shelf book's slide and scale and the UI background fade, for both opening and
    /// closing.
    /// </summary>
    SimpleTween transitionTween = new SimpleTween(0.5f);
    SimpleTween bookCoverTween = new SimpleTween(0.5f);
    SimpleTween descriptionTween = new SimpleTween(0.25f);
    SimpleTween backPromptTween = new SimpleTween(0.25f);
    /// <summary>
    /// The exit prompt tween is only started once seenOneYet is set, so the exit prompt only comes
    /// into play after the first book has been read.
    /// </summary>
    SimpleTween exitPromptTween = new SimpleTween(0.25f);

    [Header("References")]
    [SerializeField]
    private LayerEffectOutlineContributor shelfLayerContributor;
    [SerializeField]
    private View mainView;
    [SerializeField]
    private SpinnyCursor cursor;
    [SerializeField]
    private LayerEffectOutlineRenderer outlineRenderer;

    [Space]
    [SerializeField]
    private UIPromptButton backButton;

    [SerializeField]
    private UIPromptButton exitButton;

    [SerializeField]
    private CanvasGroup uiBackgroundCanvasGroup;
    [SerializeField]
    private UnityEngine.UI.Image bookCover;
    [SerializeField]
    private TMP_Text descriptionText;

    private State currentState;
    private CursorHitzone[] hitZones;
    /// <summary>
    /// Zone whose outline contributors are currently switched on; cleared once its outline has
    /// faded to zero or when a book opens.
    /// </summary>
    private CursorHitzone activeHitZone;
    private Transform currentBookTrans;

    /// <summary>
    /// True while the outline should grow toward 1 for activeHitZone, false while it fades out.
    /// </summary>
    private bool animatingOutlineArrival;
    /// <summary>
    /// Outline intensity in 0..1, changed at 10 per second, so a full fade takes about 0.1 s.
    /// </summary>
    private float outlineFrac;

    /// <summary>
    /// Set the first time a book reaches Reading.
    /// </summary>
    private bool seenOneYet;

    /// <summary>
    /// The shelf book borrowed for the current opening; its rest and out positions are captured
    /// when it is picked so the transition can return it.
    /// </summary>
    private Transform shelfBookTrans;
    private SpriteRenderer shelfBookRenderer;
    private Vector3 shelfBookRestPosition;
    private Vector3 shelfBookOutPosition;
    private int shelfBookSortOrder;

    private RectTransform bookCoverRT;
    private RectTransform descriptionTextRT;

    /// <summary>
    /// NumEndings is 0; the random ending finishes with 0, while ExitMinigame finishes with -1.
    /// </summary>
    public override int NumEndings { get { return 0; } }

    public override void ChooseRandomEnding()
    {
        FinishMinigame(0);
    }

    /// <summary>
    /// Resets every hit zone's contributors to None so no outline shows, hands the zones to the
    /// cursor, and starts with the book UI and prompts invisible. The RectTransforms must be cached
    /// before SetBookUIProgress and SetDescriptionUIProgress use them.
    /// </summary>
    protected override void BeginGameplay()
    {
        ViewController.ShotBegin(mainView);
        Scr_InputMaster.Instance.EnableMap("Minigames", false);

        currentState = State.Browsing;

        hitZones = ViewController.GetComponentsInChildren<CursorHitzone>(true);
        for (int i = 0; i < hitZones.Length; i++)
        {
            SetHitZoneLayers(hitZones[i], LayerEffectOutlineContributor.OutlineContribution.None, LayerEffectOutlineContributor.OutlineContribution.None);
        }

        cursor.AssignHitZones(hitZones);

        bookCoverRT = bookCover.GetComponent<RectTransform>();
        descriptionTextRT = descriptionText.GetComponent<RectTransform>();
        SetBookUIProgress(0f);
        SetDescriptionUIProgress(0f);

        backButton.Visibility = 0f;
        exitButton.Visibility = 0f;
        uiBackgroundCanvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Advances the shared tweens before the state handler runs. For the book UI and back prompt,
    /// the bool passed to getFrac is true in Closing and Browsing; for the exit prompt it is true
    /// in Opening and Reading.
    /// </summary>
    protected override void MinigameUpdate()
    {
        if (bookCoverTween.Tweening)
        {
            float progress = bookCoverTween.getFrac(currentState == State.Closing || currentState == State.Browsing);
            SetBookUIProgress(progress);
        }
        if (descriptionTween.Tweening)
        {
            float progress = descriptionTween.getFrac(currentState == State.Closing || currentState == State.Browsing);
            SetDescriptionUIProgress(progress);
        }
        if (backPromptTween.Tweening)
        {
            backButton.Visibility = backPromptTween.getFrac(currentState == State.Closing || currentState == State.Browsing);
        }
        if (exitPromptTween.Tweening)
        {
            exitButton.Visibility = exitPromptTween.getFrac(currentState == State.Opening || currentState == State.Reading);
        }

        // Outside Browsing, the outline decays to zero, since only UpdateBrowseState raises it.
        if (currentState != State.Browsing)
        {
            outlineFrac = Mathf.Clamp01(outlineFrac - Time.deltaTime * 10f);
            outlineRenderer.intensity = outlineFrac;
        }

        switch (currentState)
        {
            case State.Browsing:
                UpdateBrowseState();
                return;
            case State.Reading:
                UpdateReadMode();
                return;
            case State.Opening:
            case State.Closing:
                UpdateTransitionMode();
                return;
        }
    }

    /// <summary>
    /// Moving to a new zone is a two-step handoff. The old zone fades out first and is deactivated
    /// only when outlineFrac hits 0. On the next frame, with no active zone, the cursor's zone is
    /// activated and fades in, so going from zone A to B takes about 0.1 s out and 0.1 s in.
    /// </summary>
    private void UpdateBrowseState()
    {
        if (cursor.CurrentHitZone != activeHitZone)
        {
            if (activeHitZone)
            {
                animatingOutlineArrival = false;
            }
            else
            {
                ActivateNewHitzone(cursor.CurrentHitZone);
                animatingOutlineArrival = true;
            }
        }

        if (animatingOutlineArrival)
        {
            outlineFrac += Time.deltaTime * 10f;
            if (outlineFrac >= 1f) outlineFrac = 1f;
        }
        else
        {
            outlineFrac -= Time.deltaTime * 10f;
            if (outlineFrac <= 0f)
            {
                outlineFrac = 0f;
                DeactivateOldHitzone();
            }
        }
        outlineRenderer.intensity = outlineFrac;

        if (backPromptTween.Tweening)
        {
            exitButton.Visibility = backPromptTween.getFrac(false);
        }

        // A book only opens once the outline is fully in, which takes the cursor resting on one
        // zone for about 0.1 s.
        if (outlineFrac >= 1f && Scr_InputMaster.Instance.Player.GetButtonDown("MGPressCross"))
        {
            currentState = State.Opening;
            transitionTween.startIn(0f);
            // The exit prompt tween is restarted with the state already set to Opening, so its
            // frac is read with the Opening/Reading flag.
            if (seenOneYet) exitPromptTween.startIn(0f);

            cursor.gameObject.SetActive(false);
            LayerEffectRenderer.refreshActiveShots();

            //Steal the graphics
            int bookIndex = activeHitZone.dataIndex;
            shelfBookTrans = bookData[bookIndex].BookTransform;
            shelfBookRenderer = shelfBookTrans.GetComponent<SpriteRenderer>();
            shelfBookRestPosition = shelfBookTrans.localPosition;
            // The out position is half a unit below the rest position in local space.
            shelfBookOutPosition = shelfBookRestPosition - Vector3.up * 0.5f;

            //remove the book from the shelf effect
            activeHitZone.hideLayers[0] = shelfLayerContributor;

            //Book comes forward
            shelfBookSortOrder = shelfBookRenderer.sortingOrder;
            LayerEffectRenderer.RedundantlySetSortOrder(shelfBookRenderer.gameObject, bookOutSortOrder);
            LayerEffectRenderer.refreshActiveShots();

            //prepare the reading mode
            bookCover.sprite = bookData[bookIndex].Cover;
            // The description key is the book index offset by 46, so index 2 reads key "48".
            descriptionText.text = spreadsheetDialogue.GetContent((46 + bookIndex).ToString());

            // Cleared without resetting the zone's contributor modes; back in Browsing, the
            // cursor's zone no longer matches null and is activated again.
            activeHitZone = null;

            return;
        }
    }

    /// <summary>
    /// Circle restarts the transition and all three reading tweens at once in the Closing state,
    /// rather than staggered as on opening.
    /// </summary>
    private void UpdateReadMode()
    {
        if (backPromptTween.Tweening)
        {
            backButton.Visibility = backPromptTween.getFrac(false);
        }

        if (Scr_InputMaster.Instance.Player.GetButtonDown("MGPressCircle"))
        {
            currentState = State.Closing;
            transitionTween.startIn(0f);
            bookCoverTween.startIn(0f);
            descriptionTween.startIn(0f);
            backPromptTween.startIn(0f);
        }
    }

    /// <summary>
    /// Maps one curve value to pivot, scale and tint together. At 0 the cover gets a top pivot,
    /// half scale and bookHiddenTint; at 1 a centred pivot, full scale and white; at 0.5 pivot y
    /// 0.75 and scale 0.75.
    /// </summary>
    private void SetBookUIProgress(float progress)
    {
        float curveValue = bookCoverHeightCurve.Evaluate(progress);
        bookCoverRT.pivot = new Vector2(0.5f, Mathf.Lerp(1f, 0.5f, curveValue));
        bookCoverRT.localScale = Vector3.one * Mathf.Lerp(0.5f, 1f, curveValue);
        bookCover.color = Color.Lerp(bookHiddenTint, Color.white, curveValue);
    }

    /// <summary>
    /// Moves the pivot from 0.55 to 0.5 while fading alpha in with the same curve value; the text
    /// colour is forced to white.
    /// </summary>
    private void SetDescriptionUIProgress(float progress)
    {
        float curveValue = descriptionHeightCurve.Evaluate(progress);
        descriptionTextRT.pivot = new Vector2(0.5f, Mathf.Lerp(0.55f, 0.5f, curveValue));
        descriptionText.color = new Color(1f, 1f, 1f, curveValue);
    }

    /// <summary>
    /// Moves the shelf book between its rest and out positions, scales it from 1 to 1.3, and sets
    /// the UI background alpha to the raw progress. When the tween finishes, Opening becomes
    /// Reading and Closing becomes Browsing.
    /// </summary>
    private void UpdateTransitionMode()
    {
        if (transitionTween.Tweening)
        {
            float progress = transitionTween.getFrac(currentState == State.Closing);

            shelfBookTrans.localPosition = Vector3.Lerp(shelfBookRestPosition,
                                                         shelfBookOutPosition,
                                                         bookDisplaceCurve.Evaluate(progress));
            shelfBookTrans.localScale = Vector3.one * Mathf.Lerp(1f, 1.3f, bookScaleCurve.Evaluate(progress));

            uiBackgroundCanvasGroup.alpha = progress;
        }

        if (transitionTween.Finished)
        {
            currentState = currentState == State.Opening ? State.Reading : State.Browsing;
            if (currentState == State.Browsing)
            {
                if (seenOneYet) exitPromptTween.startIn(0f);
                // Re-enabling the cursor and restoring the saved sort order undo the steps taken
                // on opening. The hide slot is reset on the cursor's current zone, which must
                // still be the opened book's zone.
                cursor.gameObject.SetActive(true);

                //redundant unhide
                cursor.CurrentHitZone.hideLayers[0] = null;
                LayerEffectRenderer.RedundantlySetSortOrder(shelfBookRenderer.gameObject, shelfBookSortOrder);
                LayerEffectRenderer.refreshActiveShots();
            }
            else if (currentState == State.Reading)
            {
                // Cover, description and back prompt are started with staggered values of 0, 0.25
                // and 0.5.
                bookCoverTween.startIn(0f);
                descriptionTween.startIn(0.25f);
                backPromptTween.startIn(0.5f);

                seenOneYet = true;
            }
        }
    }

    /// <summary>
    /// Sets the zone's show contributors to Show and its hide contributors to Hide; the outline
    /// fade-in is handled by the caller.
    /// </summary>
    private void ActivateNewHitzone(CursorHitzone newHitzone)
    {
        SetHitZoneLayers(newHitzone, LayerEffectOutlineContributor.OutlineContribution.Show, LayerEffectOutlineContributor.OutlineContribution.Hide);
        activeHitZone = newHitzone;
    }

    private void DeactivateOldHitzone()
    {
        // Returns early when no zone is active.
        if (!activeHitZone) return;

        SetHitZoneLayers(activeHitZone, LayerEffectOutlineContributor.OutlineContribution.None, LayerEffectOutlineContributor.OutlineContribution.None);

        activeHitZone = null;
    }

    /// <summary>
    /// Applies one mode to every non-null show contributor and another to every non-null hide
    /// contributor; null slots, such as a cleared hideLayers[0], are skipped.
    /// </summary>
    private void SetHitZoneLayers(CursorHitzone hitZone, LayerEffectOutlineContributor.OutlineContribution showLayer, LayerEffectOutlineContributor.OutlineContribution hideLayer)
    {
        for (int i = 0; i < hitZone.showLayers.Length; i++)
        {
            if (hitZone.showLayers[i] != null) hitZone.showLayers[i].mode = showLayer;
        }
        for (int i = 0; i < hitZone.hideLayers.Length; i++)
        {
            if (hitZone.hideLayers[i] != null) hitZone.hideLayers[i].mode = hideLayer;
        }
    }

    public void ExitMinigame()
    {
        FinishMinigame(-1);
    }

    /// <summary>
    /// Pairs a shelf book's scene transform with the cover sprite shown while it is read.
    /// </summary>
    [Serializable]
    private struct BookData
    {
        public Transform BookTransform;
        public Sprite Cover;
    }

    private enum State
    {
        Browsing,
        Opening,
        Reading,
        Closing
    }

}
