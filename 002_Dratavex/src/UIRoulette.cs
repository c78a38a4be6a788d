/*
 * Drives a vertical option picker. Initialise spawns one label per entry in labelTexts. When the
 * selection changes, Update eases the labels between layouts, and while focused it reads the
 * vertical axis with edge detection to step the selection, wrapping at both ends. A submit press
 * (only when selectBehavior is AnimateOut) fires onRouletteOptionSelect, hides the labels and
 * animates the bubble out, then fires onAnimateOut and destroys the object. Timing uses
 * GameTime.time unless workWhilePaused selects Time.time. When multiController is set, a new move
 * starts only while its IsInMotion() returns false.
 */
using System;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UiRoulette : UiElement
{
    public SelectBehavior selectBehavior = SelectBehavior.AnimateOut;
    public string[] labelTexts;
    public GameObject labelPrefab;
    public GameObject labelsContainer;
    /// <summary>
    /// Index of the centred option; Initialise lowers it to the last index if it is too large.
    /// </summary>
    public int selectedRouletteOption = 1;
    public GameObject[] Labels { get; private set; }
    /// <summary>
    /// GetPos layout: the nearest neighbour sits largeOffset from centre and each further label
    /// adds smallSpacing.
    /// </summary>
    public float smallSpacing = 68f;
    public float largeOffset = 146f;
    protected float duration = 0.25f;
    public float scaleSelected = 1f;
    public float scaleDeselected = 0.7f;
    public float animateOutDuration = 0.233f;
    public Vector2 animateOutSizeDelta = new Vector2(1396, 267);
    public GameObject bubble;
    public ImageMaskableAutoMPB bubbleImage;

    [Header("Rewired actions")]
    [SerializeField] private string rewiredVertAxis = "UIVertical";
    [SerializeField] private string rewiredHorizAxis = "UIHorizontal";
    [SerializeField] private string rewiredSubmitAction = "MGPressCross";
    /// <summary>
    /// Vertical axis magnitude that counts as a press; the same value is used for release.
    /// </summary>
    private float threshold = 0.6f;
    [NonSerialized] public RectTransform[] labelTransforms;
    /// <summary>
    /// Selection before the most recent move; Update uses its layout as the animation start.
    /// </summary>
    protected int last;
    protected bool animating;
    protected float startTime;
    private bool focusing;
    public AudioClock audioClock;
    protected float animateOutStartTime;
    private bool animatingOut;

    public bool workWhilePaused = false;

    public Action<UiRoulette> onRouletteOptionSelect;
    public Action<UiRoulette> onAnimateOut;
    public Action<UiRoulette> onMove;
    /// <summary>
    /// Latched axis state, true while the stick is held past threshold in that direction.
    /// </summary>
    private bool clickedNext;
    private bool clickedPrev;
    /// <summary>
    /// Last frame's latch values, so Update moves only on the frame a latch turns on.
    /// </summary>
    private bool prevClickedNext;
    private bool prevClickedPrev;
    private bool Initialised;
    [HideInInspector]
    public UiMultiRoulette multiController;

    void Start()
    {
        Initialise();
    }

    public bool IsInMotion()
    {
        return clickedNext || clickedPrev;
    }

    public void Initialise()
    {
        // Guard makes Initialise run once, because it is reached both from Start and lazily from
        // SetAllLabelsStyle, which a style call can trigger before Start.
        if(Initialised) return;
        Initialised = true;
        // Keeps the selection within labelTexts before any label is built from it.
        selectedRouletteOption = Math.Min(labelTexts.Length - 1, selectedRouletteOption);
        Labels = new GameObject[labelTexts.Length];
        labelTransforms = new RectTransform[labelTexts.Length];
        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i] = Instantiate(labelPrefab, labelsContainer.transform);
            labelTransforms[i] = Labels[i].GetComponent<RectTransform>();
            // Places, scales and colours the new label for the current selection before its text
            // is set.
            Reset(i);
            Labels[i].GetComponent<TextMeshProUGUI>().SetText(labelTexts[i]);
            SetLabelStyle(i);
        }
    }

    public void UpdateLabelVisibilities()
    {
        for (int i = 0; i < Labels.Length; i++)
        {
            // When not focused only the selected label stays visible.
            Labels[i].SetActive(focused || i == selectedRouletteOption);
        }
    }

    public void ResetAll()
    {
        for (int i = 0; i < Labels.Length; i++)
        {
            Reset(i);
        }
    }

    private void Reset(int i)
    {
        Labels[i].SetActive(focused || i == selectedRouletteOption);
        // Refetches the transform so Reset also works when called from ResetAll.
        labelTransforms[i] = Labels[i].GetComponent<RectTransform>();
        float sc = (i == selectedRouletteOption) ? scaleSelected : scaleDeselected;
        float pos = GetPos(i, selectedRouletteOption);
        labelTransforms[i].localScale = new Vector3(sc, sc, 1f);
        labelTransforms[i].anchoredPosition = new Vector2(0.0f, pos);
        Labels[i].GetComponent<TextMeshProUGUI>().color = i == selectedRouletteOption
            ? UiStyle.focusTextColor
            : UiStyle.normalTextColor;
    }

    public override void SetStyle()
    {
        SetDeselectedStyle();
    }

    public override void SetDeselectedStyle()
    {
        roundRect.fillColor = UiStyle.normalBGColor;
        roundRect.outlineColor = UiStyle.normalOutlineColor;
        roundRect.stroke = UiStyle.normalOutlineThickness;
        SetAllLabelsStyle();
    }

    public override void SetSelectedStyle()
    {
        roundRect.fillColor = UiStyle.focusBGColor;
        roundRect.outlineColor = UiStyle.focusOutlineColor;
        roundRect.stroke = UiStyle.focusOutlineThickness;
        SetAllLabelsStyle();
    }

    public void SetAllLabelsStyle()
    {
        // Style calls can arrive before Start, so the labels are built on demand here.
        if (Labels == null || Labels.Length == 0)
        {
            Initialise();
        }

        for (int i = 0; i < Labels.Length; i++)
        {
            SetLabelStyle(i);
        }
    }

    public void SetLabelStyle(int i)
    {
        Labels[i].GetComponent<TextMeshProUGUI>().color = i == selectedRouletteOption
            ? UiStyle.focusTextColor
            : UiStyle.normalTextColor;
    }

    void Update()
    {
        if(animatingOut)
        {
            AnimateOut();
            return;
        }

        if (animating)
        {
            // Same clock as MoveTo's startTime, so elapsed time is measured consistently.
            float time = workWhilePaused ? Time.time : GameTime.time;

            // 0 - 1.0f normalised time
            float t = Mathf.Clamp((time - startTime) / duration, 0.0f, 1.0f);
            for (int i = 0; i < labelTransforms.Length; i++)
            {
                // only need to lerp the new labels(selected and last) positions
                if (i == last || i == selectedRouletteOption)
                {
                    // scale label
                    float vScale;
                    // The old selection shrinks and fades to the normal text colour while the new
                    // one grows and takes the focus colour, both on the same eased t.
                    if (i == last)
                    {
                        vScale = Easing.EaseOutCubic(scaleSelected, scaleDeselected, t);
                        Labels[i].GetComponent<TextMeshProUGUI>().color =
                            Color.Lerp(UiStyle.focusTextColor, UiStyle.normalTextColor, t);
                    }
                    else
                    {
                        vScale = Easing.EaseOutCubic(scaleDeselected, scaleSelected, t);
                        Labels[i].GetComponent<TextMeshProUGUI>().color =
                            Color.Lerp(UiStyle.normalTextColor, UiStyle.focusTextColor, t);
                    }
                    labelTransforms[i].localScale = new Vector3(vScale, vScale, 1f);
                }

                // Every label's position depends on the selection, so all labels are re-placed,
                // not just the two restyled above.
                float startPos = GetPos(i, last);
                float destinationPos = GetPos(i, selectedRouletteOption);

                // Labels whose position does not change are skipped. With defaults, moving from 1
                // to 2 moves label 0 from 146 to 214 and label 3 from -214 to -146.
                if(Mathf.Approximately(startPos, destinationPos)) continue;
                // move label
                float vPos = Easing.EaseOutCubic(startPos, destinationPos, t);
                labelTransforms[i].anchoredPosition = new Vector2(0.0f, vPos);
            }

            // animation is complete at elapsed start + duration
            if (time > startTime + duration)
            {
                animating = false;
            }
        }

        // Input is read only while focused, not mid-focus transition, and active.
        if (!focused) return;
        if (focusing || !active) return;

        CheckGamepadNavigation();

        // Only one action per frame: up, then down, then submit.
        if (clickedPrev && !prevClickedPrev)
        {
            MoveUp();
        }
        else if (clickedNext && !prevClickedNext)
        {
            MoveDown();
        }
        else 
        if(selectBehavior == SelectBehavior.AnimateOut 
        && RewiredPlayer.GetButtonDown(rewiredSubmitAction))
        {
            Select();
        }

        // Stored after acting so a held stick triggers a single move.
        prevClickedNext = clickedNext;
        prevClickedPrev = clickedPrev;
    }

    private void CheckGamepadNavigation()
    {
        // Axis below -threshold latches next (higher index); returning to -threshold or above
        // releases it.
        if (clickedNext)
        {
            if(RewiredPlayer.GetAxis(rewiredVertAxis) >= -threshold)
            {
                clickedNext = false;
            }
        }
        else
        {
            if(RewiredPlayer.GetAxis(rewiredVertAxis) < -threshold){
                // True when there is no multiController or it reports no motion, so linked
                // roulettes do not start moving together.
                if(multiController && !multiController.IsInMotion() || !multiController)
                {
                    clickedNext = true;
                }
            }
        }

        if (clickedPrev)
        {
            if(RewiredPlayer.GetAxis(rewiredVertAxis) <= threshold)
            {
                clickedPrev = false;
            }
        }
        else
        {
            if(RewiredPlayer.GetAxis(rewiredVertAxis) > threshold){
                if(multiController && !multiController.IsInMotion() || !multiController)
                {
                    clickedPrev = true;
                }
            }
        }
    }

    /// <summary>
    /// Calc anchored pos of label n, relative to selectedOption
    /// Allow n and selectedOption to be indexed out of bounds (used when wrapping)
    /// </summary>
    ///<param name="n">no. of label in List, can be out of bounds</param>
    /// <param name="forSelected">no. of label in list determining offset, can be out of bounds</param>
    public float GetPos(int n, int forSelected)
    {
        if (n == forSelected) return 0.0f;

        // Example: n = 4, forSelected = 1 gives offset 3, d = -1, so (146 + 2 * 68) * -1 = -282;
        // lower indices get positive y.
        int offset = Math.Abs(n - forSelected);

        int d = (n < forSelected) ? 1 : -1;
        return (this.largeOffset + ((offset - 1) * smallSpacing)) * d;
    }

    public void MoveUp()
    {
        MoveTo(selectedRouletteOption - 1);
    }

    public void MoveDown()
    {
        MoveTo(selectedRouletteOption + 1);
    }

    /// <summary>
    /// Wraps by jumping to the opposite end: any n below zero selects the last label and any n at
    /// or past the count selects the first. The audio call receives the unwrapped n.
    /// </summary>
    public void MoveTo(int n)
    {
        // add audio feedback
        if (audioClock != null)
            audioClock.PlayUiFx(selectedRouletteOption, n);

        last = selectedRouletteOption;
        selectedRouletteOption = n;
        if (n < 0)
        {
            selectedRouletteOption = Labels.Length - 1;
        }
        else if (n >= Labels.Length)
        {
            selectedRouletteOption = 0;
        }

        // Restarts the ease from zero even if a previous move is still animating.
        startTime = workWhilePaused ? Time.time : GameTime.time;
        animating = true;

        onMove?.Invoke(this);
    }

    private void Select()
    {
        // Re-entry guard so a repeated submit cannot restart the exit animation.
        if(animatingOut) 
        {
            return;
        }

        focused = false;
        animateOutStartTime = workWhilePaused ? Time.time : GameTime.time;
        animatingOut = true;

        // Listeners run before the labels are hidden and the object is destroyed.
        onRouletteOptionSelect?.Invoke(this);

        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].SetActive(false);
        }
        // Called at once so the first frame of the exit is applied immediately; Update then calls
        // it until done.
        AnimateOut();
    }

    private void AnimateOut()
    {
        float time = workWhilePaused ? Time.time : GameTime.time;

        // 0 - 1.0f normalised time
        float t = Mathf.Clamp((time - animateOutStartTime) / animateOutDuration, 0.0f, 1.0f);

        // The bubble grows from a fixed 1340 by 170 to animateOutSizeDelta while its fill and the
        // outline fade from the focus background alpha to zero.
        float newWidth = Easing.EaseOutCubic(1340, animateOutSizeDelta.x, t);
        float newHeight = Easing.EaseOutCubic(170, animateOutSizeDelta.y, t);

        float newAlpha = Easing.EaseOutCubic(UiStyle.focusBGColor.a, 0.0f, t);

        bubbleImage.rectTransform.sizeDelta = new Vector2(newWidth, newHeight);
        bubbleImage.color = new Color(UiStyle.focusBGColor.r, UiStyle.focusBGColor.g, UiStyle.focusBGColor.b, newAlpha);
        roundRect.outlineColor = new Color(UiStyle.focusOutlineColor.r, UiStyle.focusOutlineColor.g, UiStyle.focusOutlineColor.b, newAlpha);

        // animation is complete at elapsed start + duration
        if (time > animateOutStartTime + animateOutDuration)
        {
            animatingOut = false;
            onAnimateOut?.Invoke(this);
            Destroy(gameObject);
        }

    }
    
}
