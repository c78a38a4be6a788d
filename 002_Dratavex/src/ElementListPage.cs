using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using Rewired;
using Rewired.ControllerExtensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     A menu page that lists several elements. Derived from MenuPage. Includes support for scrolling the page.
/// </summary>
public class ElementListPage : MenuPage
{
    public const string MouseScroll = "MouseScroll";
    public const string JoystickScrollAxisRight = "ScrollRightStick";
    public const int samplesToWaitAndSee = 2;
    public const int smoothingWindow = 12;
    public const float touchDeadzoneLimit = 0.1f;

    [Header("References")] [SerializeField]
    public SelectableGroupController elementController;

    [SerializeField] public ScrollRect scrollRect;

    [Header("Input")] [SerializeField] public RewiredAxisAction uiVertical;

    [SerializeField] [RewiredAction] public int submitAction;

    [Header("Tweaks")] [SerializeField] public bool wrapAround;

    [Divider("Scroller")] [Header("Tweaks")] [SerializeField]
    public bool requireRelease;

    [SerializeField] public float requireReleaseAfter;
    [SerializeField] public SO_OneShotGamepadFeedback scrollTickHaptic;
    [SerializeField] public float scrollPixelsMult;
    [SerializeField] public float joystickSpeedRelativeToTouchpadSpeed;

    [SerializeField] public float scrollFriction;

    [SerializeField] public float overscrollSpeed;

    [SerializeField] public float overscrollBounceback;

    [SerializeField] public float tickGap;

    [SerializeField] public float releaseResetThreshold;

    [SerializeField] public float mouseScrollSpeed;

    [NonSerialized] public bool roomToScroll;
    [NonSerialized] public float scrollMomentum;
    [NonSerialized] public bool waitingForRelease;
    [NonSerialized] public float cumulativeScroll;
    [NonSerialized] public float touchStartDeadzone;
    [NonSerialized] public bool deadzoneReached;

    [NonSerialized] public List<float> touchLog;
    [NonSerialized] public bool wasTouching;
    [NonSerialized] public float lastTouchY;
    [NonSerialized] public bool sawDs4Touchpad;
    [NonSerialized] public int lastTickY;
    public Player player;
    [NonSerialized] public int lastInput;
    [NonSerialized] public float holdTime;

    public float scrollMin
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => 0f;
    }

    public float scrollMax
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get =>
            Mathf.Max(0f, this.scrollRect.content.rect.height -
                          this.scrollRect.viewport.rect.height);
    }

    public int tickY
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get =>
            Mathf.RoundToInt(this.scrollRect.content.anchoredPosition.y /
                             (this.tickGap * this.scrollPixelsMult));
    }

    #region Setup

    /// <summary>
    ///     Menu page setup stuff
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Start()
    {
        base.Start();

        // Marks the starting element selected; indices 0 and current may be the same element.
        this.OnSelectionChanged(0, this.elementController.selectedElementIndex);
        this.CenterScrollRectToSelectedElement();

        this.player = ReInput.players.GetPlayer(0);
        this.lastInput = Time.frameCount;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnEnable()
    {
        base.OnEnable();
        // Each enable returns the selection to the start of the list.
        this.elementController.ResetIndex();
        this.elementController.Refresh();
    }

    #endregion

    #region Menu Page Stuff

    public virtual void Update()
    {
        // Recentres only when Refresh reports that the selection changed.
        if (this.elementController.Refresh()) this.CenterScrollRectToSelectedElement();
        this.UpdateScrollAxis();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public virtual void InitializePage()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetElements(SelectableElement[] selectables)
    {
        this.elementController.SetSelectableList(selectables);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public virtual void OnSelectionChanged(int previousIndex, int currentIndex)
    {
        // Both indices must lie within selectableElements or the lookup throws.
        var previousElement = this.elementController.elements[previousIndex];
        var currentElement = this.elementController.elements[currentIndex];
        if (previousElement != null) previousElement.Deselect();
        if (currentElement != null) currentElement.Select();
    }

    #endregion

    #region Scrolling Stuff

    /// <summary>
    ///     Scroll all selectable elements so that the currently focused one is centered in the middle of the scroll rect.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void CenterScrollRectToSelectedElement()
    {
        var allElements = this.elementController.elements;
        var anchoredPosition = this.scrollRect.content.anchoredPosition;

        // Tweens in terms of the viewport centre so the selected element ends up mid-view.
        var tweenFrom = anchoredPosition.y + this.scrollRect.viewport.sizeDelta.y * 0.5f;
        // get focused item
        var focalPoint =
            allElements[this.elementController.selectedElementIndex].rectTransform.anchoredPosition.y;

        var tweenTo = focalPoint;
        // custom: handle case where there is not enough items to scroll down
        if (this.elementController.selectedElementIndex <= (this.scrollRect.viewport.rect.height * 0.5f) /
            this.tickGap)
            tweenTo = 0f;

        // Kills tweens targeting the content, but the DOVirtual tween below is not bound to that
        // target.
        DOTween.Kill(this.scrollRect.content);
        // SetUpdate(true) runs the 0.1 second tween on unscaled time so it still moves while
        // paused.
        DOVirtual.Float(tweenFrom, tweenTo, 0.1f, delegate(float v)
        {
            anchoredPosition.y = v - this.scrollRect.viewport.sizeDelta.y * 0.5f;
            this.scrollRect.content.anchoredPosition = anchoredPosition;
        }).SetUpdate(true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateScrollAxis()
    {
        // Check for mouse input
        var mouseTicks = this.GetMouseWheelDelta() * this.mouseScrollSpeed / this.tickGap;

        // Check for joystick and DS4 touchpad input
        var rightStickY = -this.player.GetAxis(JoystickScrollAxisRight);

        // only consider Dualshock touch when it's being used
        // one time it went from active to inactive for unknown reasons which required this change
        var ds4TouchY = this.HasDs4Touchpad()
            ? this.player.GetAxis("TouchY")
            : 0f;

        // sawDs4Touchpad will be toggled for subsequent input modes without ds4 hardware
        // but always reset when ds4 is connected.
        // That might be weird if someone has two controllers on the Pause Menu,
        // but we don't want lots of variables in player save data and this seems like a rather unlikely setup.

        var joystickSpeed = this.scrollPixelsMult * this.joystickSpeedRelativeToTouchpadSpeed;
        float joystickDelta = rightStickY * joystickSpeed * Time.deltaTime;
        var mouseDelta = mouseTicks * this.tickGap;
        // Sum the movement from the scroll wheel, the joystick, and the touch pad
        var scrollY = this.scrollRect.content.anchoredPosition.y + joystickDelta + mouseDelta;

        // If the player was touching in the previous frame, check how much they have moved
        double deltaTime = Time.deltaTime;
        var ds4Delta = ds4TouchY - this.lastTouchY;
        if (this.wasTouching && deltaTime > 0.0)
        {
            // If any movement or scroll input this frame, adjust the current scroll momentum according to the relationship:
            // current momentum + (delta position/delta time) == new momentum
            if (mouseDelta != 0f)
            {
                // calculate instantaneous velocity
                var instVelocity = (mouseDelta - this.lastTouchY) / (float)deltaTime;
                // A reversed direction drops existing momentum so the content does not drift the
                // old way.
                if (Mathf.Sign(this.scrollMomentum) != Mathf.Sign(instVelocity)) this.scrollMomentum = 0f;

                // Lets the clamp window follow the current momentum by a sixth of it.
                var memo = this.scrollMomentum / 6f;
                // future velocity includes old velocity plus instantaneous velocity; distribute across two frames
                this.scrollMomentum += Mathf.Clamp(instVelocity, -this.scrollFriction + memo,
                    this.scrollFriction + memo) / 2f;
            }
            else if (ds4Delta != 0f)
            {
                this.sawDs4Touchpad = true;
                var instVelocity = (ds4Delta - this.lastTouchY) / (float)deltaTime;
                // distribute change over 8 frames
                this.scrollMomentum += instVelocity / 8f;
            }
        }

        // Set up these variables for next frame
        this.wasTouching = ds4TouchY != 0f;
        this.lastTouchY = ds4TouchY;

        // If momentum exceeds max friction, set it to max friction
        this.scrollMomentum = Mathf.Clamp(this.scrollMomentum, -this.scrollFriction, this.scrollFriction);

        // If our content is being overdragged at the top or bottom:
        //  * reduce our momentum to "overscrollSpeed"
        //  * accelerate the snapback by "overscrollBounceback"x initial drag value
        if (this.roomToScroll && (scrollY < this.scrollMin || scrollY > this.scrollMax))
        {
            // Past an edge, momentum decays and then gets a push back toward the edge, capped at
            // twice overscrollSpeed per second.
            this.scrollMomentum =
                Mathf.MoveTowards(this.scrollMomentum, 0f, this.overscrollSpeed * Time.deltaTime);
            float edge = scrollY < this.scrollMin ? this.scrollMin : this.scrollMax;
            var dist = Mathf.Abs(edge - scrollY);
            // Move faster depending on how far away we are
            this.scrollMomentum +=
                Mathf.Sign(edge - scrollY) * Mathf.Min(dist * this.overscrollBounceback,
                    this.overscrollSpeed * 2f * Time.deltaTime);
        }
        // If our content is NOT being overdragged, decelerate player momentum due to friction.
        else
        {
            this.scrollMomentum = Mathf.MoveTowards(this.scrollMomentum, 0f,
                this.scrollFriction * Time.deltaTime);
        }

        // Apply momentum to current scroll value
        scrollY += this.scrollMomentum;

        #region I don't understand this

        // Reset scroll momentum when it bottoms out
        var framesSinceInput = Time.frameCount - this.lastInput;
        // With requireRelease off the threshold is 0, so this branch always runs.
        if (framesSinceInput >= (this.requireRelease ? this.requireReleaseAfter : 0f))
        {
            this.cumulativeScroll -= this.scrollMomentum * (float)deltaTime;
            if (this.waitingForRelease)
            {
                if (Mathf.Approximately(this.scrollMomentum, 0f) &&
                    Mathf.Approximately(mouseDelta + ds4Delta + joystickDelta, 0f))
                    this.waitingForRelease = false;
                else
                    this.cumulativeScroll = Mathf.Sign(this.cumulativeScroll) * this.releaseResetThreshold;
            }
            else
            {
                // Caps the accumulated scroll so a long swipe cannot build a backlog of ticks.
                this.cumulativeScroll = Mathf.Clamp(this.cumulativeScroll, -this.releaseResetThreshold,
                    this.releaseResetThreshold);
            }

            this.lastInput = Time.frameCount;
        }
        else
        {
            // Inside the release window all scrolling is dropped and a release is then required.
            this.scrollMomentum = 0f;
            this.cumulativeScroll = 0f;
            this.waitingForRelease = true;
        }

        // Determine the next position to lock scroll to
        var tweenTo = this.tickY * this.tickGap * this.scrollPixelsMult;
        if (this.scrollMomentum != 0f)
        {
            // Converts accumulated scroll into whole ticks; with tickGap 50, a total of 120 moves
            // two ticks and leaves 20.
            while (this.cumulativeScroll < -this.tickGap)
            {
                tweenTo -= this.tickGap * this.scrollPixelsMult;
                this.cumulativeScroll += this.tickGap;
            }

            while (this.cumulativeScroll > this.tickGap)
            {
                tweenTo += this.tickGap * this.scrollPixelsMult;
                this.cumulativeScroll -= this.tickGap;
            }
        }

        #endregion

        // Do not scroll if there is not enough elements to scroll through
        var notScrollable = this.scrollMin >= this.scrollMax;

        // Set our new scroll position, taking into account min and max
        var anchoredPosition = this.scrollRect.content.anchoredPosition;
        // Content shorter than the viewport stays pinned at 0.
        anchoredPosition.y = notScrollable ? 0 : Mathf.Clamp(scrollY, this.scrollMin, this.scrollMax);
        this.scrollRect.content.anchoredPosition = anchoredPosition;

        // Update whether varying UI components should be active
        this.roomToScroll = !notScrollable;

        // Calculate number of ticks scrolled
        var newTickY = Mathf.RoundToInt(tweenTo / (this.tickGap * this.scrollPixelsMult));
        // make sure the selection is actually moving in the correct direction
        this.elementController.StepTowards(newTickY - this.lastTickY);

        this.lastTickY = newTickY;
    }

    #endregion

    #region Hardware Helper Methods

    /// <summary>
    ///     Calculate tick value from mouse wheel input
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetMouseWheelDelta()
    {
        var totalTicks = 0f;
        var activeCount = 0;
        var elementCount = ReInput.players.GetPlayer(0).controllers.Mouse.Elements.Count;
        for (var i = 0; i < elementCount; i++)
        {
            var controllerElement = ReInput.players.GetPlayer(0).controllers.Mouse.Elements[i];
            if (controllerElement.name == MouseScroll)
            {
                var value = controllerElement.value;
                if (value != 0f)
                {
                    // Scales wheel values to whole ticks; 0.25 gives 3.
                    var ticks = Mathf.RoundToInt(value * 12f);
                    if (ticks != 0)
                    {
                        totalTicks += ticks;
                        activeCount++;
                    }
                }
            }
        }

        // Averages only when more than nine scroll elements are active; up to nine the sum is
        // kept.
        return Mathf.RoundToInt(totalTicks / (Mathf.Max(9f, activeCount) / 9f));
    }

    /// <summary>
    ///     Whether a DS4 is connected and its touchpad has been used at least once, and therefore moved the scroll view
    /// </summary>
    /// <returns>Whether the connected DS4 touchpad has been used at least once</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasDs4Touchpad()
    {
        var player = ReInput.players.GetPlayer(0);
        foreach (var joystick in player.controllers.Joysticks)
        {
            var dualShock = joystick.GetExtension<DualShock4Extension>();
            if (dualShock == null) continue;

            // Only the first DS4 found is checked.
            return this.sawDs4Touchpad || dualShock.touchCount > 0;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int FindFirstActiveItem()
    {
        var firstActiveListItem = this.elementController.elements
            .FindIndex(x => x.rectTransform.gameObject.activeInHierarchy);
        if (firstActiveListItem < 0)
        {
            var stringBuilder = StringBuilderPool.Get();
            stringBuilder.Append("No active list items!");
            stringBuilder.Append(" (call from ElementList::FindFirstActiveItem)");
            // Throws when no list item is active, since a caller has no valid index to use.
            throw new DeveloperException(StringBuilderPool.GetStringAndRelease(stringBuilder));
        }

        return firstActiveListItem;
    }

    #endregion
}
