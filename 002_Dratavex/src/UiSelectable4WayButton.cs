/*
 * Moves gamepad focus between buttons linked through the up, down, left and right fields and
 * presses the focused one. Each focused, active button reads the Rewired axes in Update. A move
 * deselects it and calls Select on the neighbour with the direction travelled, which sets that
 * neighbour's matching prev flag so the still-held stick does not move again until released.
 * Select, Deselect and submit are passed on to the EventTrigger as pointer enter, exit and down
 * events.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class UiSelectable4WayButton : UiElement
{

        [Header("Rewired actions")]
        [SerializeField]
        private string rewiredVertAxis = "UIVertical";
        [SerializeField]
        private string rewiredHorizAxis = "UIHorizontal";
        [SerializeField]
        private string rewiredSubmitAction = "MGPressCross";
        [SerializeField]
        private string rewiredDeselectAction = "";

    public UiSelectable4WayButton upSelection;
    public UiSelectable4WayButton downSelection;
    public UiSelectable4WayButton leftSelection;
    public UiSelectable4WayButton rightSelection;
    /// <summary>
    /// Release threshold is lower than the press threshold, giving hysteresis. After moving down
    /// with the stick at -0.3, prevDown stays set until the axis rises above -0.1.
    /// </summary>
    private float releaseThreshold = 0.1f;
    private float threshold = 0.4f;

    /// <summary>
    /// Move flags are cleared only in Deselect.
    /// </summary>
    private bool moveLeft;
    private bool moveRight;
    private bool moveUp;
    private bool moveDown;

    /// <summary>
    /// Set by Select for the direction travelled; while set, that direction cannot fire a move.
    /// </summary>
    private bool prevLeft;
    private bool prevRight;
    private bool prevUp;
    private bool prevDown;

    public bool startFocused;

    public TextMeshProUGUI label;

    private EventTrigger eventTrigger;

    public bool IgnoreStyle_Legacy = false;

    /// <summary>
    /// Gives outside code access to the base active flag, which Update checks before reading input.
    /// </summary>
    public bool Active
    {
        get => this.active;
        set => this.active = value;
    }
    
    void Start()
    {
        eventTrigger = GetComponent<EventTrigger>();
        // Selecting with up sets prevUp, so an up input already held at start does not move focus
        // away at once.
        if (startFocused)
        {
            Select(Directions.up);
        }
        else
        {
            focused = false;
        }
    }

    void Update()
    {
        if (!focused) return;
        if (!active) return;

        CheckNavigationInput();

        // At most one move per frame, in the order left, right, up, down. Deselect clears this
        // button's move flags before the neighbour takes focus.
        if (moveLeft && leftSelection)
        {
            Deselect();
            leftSelection.Select(Directions.left);
        }
        else if (moveRight && rightSelection)
        {
            Deselect();
            rightSelection.Select(Directions.right);
        }
        else if (moveUp && upSelection)
        {
            Deselect();
            upSelection.Select(Directions.up);
        }
        else if (moveDown && downSelection)
        {
            Deselect();
            downSelection.Select(Directions.down);
        }

        CheckButtonInput();
    }

    private void CheckNavigationInput()
    {
        // gamepad input 

        // reset prevs when releasing sticks/ arrow keys
        if(RewiredPlayer.GetAxis(rewiredVertAxis) > -releaseThreshold && prevDown) 
        {
            prevDown = false;
        }
        else if(RewiredPlayer.GetAxis(rewiredVertAxis) <= releaseThreshold && prevUp) 
        {
            prevUp = false;
        }
        else if(RewiredPlayer.GetAxis(rewiredHorizAxis) > -releaseThreshold && prevLeft) 
        {
            prevLeft = false;
        }
        else if(RewiredPlayer.GetAxis(rewiredHorizAxis) <= releaseThreshold && prevRight) 
        {
            prevRight = false;
        }

        // set flags for navigation when stick/ arrow keys moved 
        if(RewiredPlayer.GetAxis(rewiredVertAxis) < -threshold && !prevDown) 
        {
            moveDown = true;
        }
        else if(RewiredPlayer.GetAxis(rewiredVertAxis) >= threshold && !prevUp) 
        {
            moveUp = true;
        }
        else if(RewiredPlayer.GetAxis(rewiredHorizAxis) < -threshold && !prevLeft) 
        {
            moveLeft = true;
        }
        else if(RewiredPlayer.GetAxis(rewiredHorizAxis) >= threshold && !prevRight) 
        {
            moveRight = true;
        }
    }

    private void CheckButtonInput()
    {
        // Submit takes priority over the deselect action in the same frame.
        if (RewiredPlayer.GetButtonDown(rewiredSubmitAction))
        {
            Submit();
        }
        else if (RewiredPlayer.GetButtonDown(rewiredDeselectAction))
        {
            Deselect();
        }
    }

    public void Select(Directions dir = Directions.up)
    {
        // dir is the direction travelled to reach this button. Its prev flag blocks the held input
        // from moving again.
        switch (dir)
        {
            case Directions.down:
                prevDown = true;
                break;
            case Directions.up:
                prevUp = true;
                break;
            case Directions.left:
                prevLeft = true;
                break;
            case Directions.right:
                prevRight = true;
                break;
        }

        focused = true;
        SetSelectedStyle();
        eventTrigger.OnPointerEnter(null);
    }

    public void Deselect()
    {
        // Sends pointer exit first, then clears focus and all pending moves before restyling.
        eventTrigger.OnPointerExit(null);
        focused = false;
        moveDown = false;
        moveUp = false;
        moveLeft = false;
        moveRight = false;
        SetDeselectedStyle();
    }

    private void Submit()
    {
        eventTrigger.OnPointerDown(null);
    }

    public override void SetSelectedStyle()
    {
        // With IgnoreStyle_Legacy set, roundRect and label keep whatever look they already had.
        if(IgnoreStyle_Legacy)
            return;

        roundRect.fillColor = UiStyle.focusBGColor;
        roundRect.outlineColor = UiStyle.focusOutlineColor;
        roundRect.stroke = UiStyle.focusOutlineThickness;
        label.color = UiStyle.focusTextColor;
    }

    public override void SetDeselectedStyle()
    {
        if(IgnoreStyle_Legacy)
            return;

        roundRect.fillColor = UiStyle.normalBGColor;
        roundRect.outlineColor = UiStyle.normalOutlineColor;
        roundRect.stroke = UiStyle.normalOutlineThickness;
        label.color = UiStyle.normalTextColor;
    }

    public enum Directions
    {
        up,
        down,
        left,
        right
    }

}
