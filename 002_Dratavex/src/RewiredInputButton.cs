/*
 * Turns a Rewired action into presses of a UI Button, alongside normal pointer input. Each frame,
 * Update first finishes any pending re-enable, then GetInput polls the action either as a button
 * edge or as an axis crossing a threshold. For HoldForX, Update also fills a timer Image and fires
 * onClick once the hold has lasted HoldDuration. The pointer handlers cover Hold and HoldForX by
 * making the Button non-interactable while pressed, and lockedByPointer and restorePending decide
 * whether Update or pointer exit gives interactability back. Hold releases run the EventTrigger's
 * pointer-up entries, and selection and hover are passed on to an optional SelectableObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(EventTrigger))]
public class RewiredInputButton : MonoBehaviour, ISelectHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public enum TriggerTypes
    {
        Button,
        Axis
    }
    public enum Actions
    {
        Press,
        Hold,
        HoldForX,
        Selection,
    }

    private Player player;

    /// <summary>
    /// playerId is only read and never assigned here, so the Rewired player looked up is always
    /// player 0.
    /// </summary>
    private int playerId;

    private Button button;

    private EventTrigger eventTrigger;

    /// <summary>
    /// Axis values above this count as pressed, and pastThreshold latches so each crossing fires
    /// only once. For example, going from 0 to 0.5 fires, staying at 0.5 does nothing, and only a
    /// drop to 0.1 or below re-arms it.
    /// </summary>
    private float threshold = 0.1f;

    private bool pastThreshold;

    public TriggerTypes TriggerType;

    public Actions Action;

    public float HoldDuration;
    /// <summary>
    /// Seconds of hold built up for HoldForX. It grows while holding and drains at the same rate
    /// after release, so a 1.5 s partial hold with HoldDuration 2 shows 0.75 fill and empties over
    /// 1.5 s.
    /// </summary>
    private float holdProgress;
    bool holding;
    /// <summary>
    /// lockedByPointer records that a pointer press took interactability away, and restorePending
    /// defers giving it back until the start of the next Update.
    /// </summary>
    bool lockedByPointer;
    bool restorePending;

  
    public string RewiredActionName;

    [Tooltip("For regular buttons, only down is required. specify down and up for hold buttons like rewind")]
    public AudioClip ButtonDownSound;
    public AudioClip ButtonUpSound;

    public AudioSource AudioSource;

    /// <summary>
    /// Cached on first use; RequireComponent keeps a Button on this object.
    /// </summary>
    public Button Button
    {
        get
        {
            if (!button)
            {
                button = GetComponent<Button>();
            }
            return button;
        }
    }

    public EventTrigger EventTrigger
    {
        get
        {
            if (!eventTrigger)
            {
                eventTrigger = GetComponent<EventTrigger>();
            }
            return eventTrigger;
        }
    }

    /// <summary>
    /// Fill image from a child named Timer, looked up in Start; it stays null when no such child
    /// exists, and every use checks for that.
    /// </summary>
    Image timer = null;

    private void Awake()
    {
        player = ReInput.players.GetPlayer(playerId);
    }

    SelectableObject selectableObject;
    private void Start()
    {
        selectableObject = GetComponent<SelectableObject>();
        if (transform.Find("Timer") != null)
        {
            timer = transform.Find("Timer").GetComponent<Image>();

        }
    }

    private void Update()
    {
        // This runs before GetInput, so a release flagged by OnPointerUp re-enables the Button on
        // the following Update.
        if (restorePending)
        {
            restorePending = false;
            lockedByPointer = false;
            Button.interactable = true;
        }
        GetInput();
        if (Action == Actions.HoldForX)
        {
            if (holding)
            {
                holdProgress += Time.deltaTime;
                // Once reached, this fires once and ends the hold, so a new press is needed to
                // fire again.
                if(holdProgress >= HoldDuration)
                {
                    holding = false;
                    Button.onClick.Invoke();
                    AudioSource.PlayOneShot(ButtonUpSound);
                    if (timer != null) timer.fillAmount = 1;
                }
            }
            else
            {
                // When not holding, progress drains by frame time. A frame that takes it below
                // zero leaves it negative until the next frame clamps it to 0.
                if (holdProgress > 0)
                {
                    holdProgress -= Time.deltaTime;
                }
                else if (holdProgress < 0)
                {
                    holdProgress = 0;
                }
            }
            // Fill is progress divided by HoldDuration, so 1 s into a 2 s hold shows half.
            if (timer != null) timer.fillAmount = holdProgress / HoldDuration;
        }
    }

    private void GetInput()
    {
        // The lookup is retried every frame while the player is missing, and input is skipped for
        // any frame where it stays null.
        if (player == null)
        {
            player = ReInput.players.GetPlayer(playerId);
        }

        if (player == null)
        {
            Debug.Log("PLAYER STILL NULL");
            return;
        }

        // Axis mode acts only on threshold crossings: going above fires Press or Hold or starts
        // the HoldForX timer, and dropping back ends Hold or HoldForX.
        if (TriggerType == TriggerTypes.Axis)
        {
            if (player.GetAxis(RewiredActionName) > threshold && !pastThreshold)
            {
                {
                    pastThreshold = true;
                    if (Action == Actions.Hold)
                    {
                        Button.onClick.Invoke();
                        if (ButtonDownSound)
                            AudioSource.PlayOneShot(ButtonDownSound);

                    }
                    else if (Action == Actions.HoldForX)
                    {
                        holding = true;
                    }
                    else if (Action == Actions.Press)
                    {
                        Button.onClick.Invoke();
                        if (ButtonDownSound)
                            AudioSource.PlayOneShot(ButtonDownSound);

                    }
                }
            }
            else if (player.GetAxis(RewiredActionName) <= threshold && pastThreshold)
            {
                {
                    pastThreshold = false;
                    if (Action == Actions.Hold)
                    {
                        // For Hold, release runs the EventTrigger's registered pointer-up entries,
                        // which receive null event data.
                        EventTrigger.OnPointerUp(null);
                        if (ButtonUpSound)
                            AudioSource.PlayOneShot(ButtonUpSound);
                    }
                    if (Action == Actions.HoldForX)
                    {
                        holding = false;
                        if (ButtonUpSound)
                            AudioSource.PlayOneShot(ButtonUpSound);
                    }
                }
            }


        }
        else if (TriggerType == TriggerTypes.Button)
        {
            // Button mode reads Rewired's down and up edges each frame. Press reacts only to down,
            // Hold fires onClick on down and the pointer-up entries on up, and HoldForX starts and
            // stops the hold timer.
            if (player.GetButtonDown(RewiredActionName) && Action == Actions.Press)
            {
                Button.onClick.Invoke();
                if (ButtonDownSound)
                    AudioSource.PlayOneShot(ButtonDownSound);

            }

            if (player.GetButtonDown(RewiredActionName) && Action == Actions.Hold)
            {
                Button.onClick.Invoke();
                if (ButtonDownSound)
                    AudioSource.PlayOneShot(ButtonDownSound);
            }
            if (player.GetButtonUp(RewiredActionName) && Action == Actions.Hold)
            {
                EventTrigger.OnPointerUp(null);
                if (ButtonUpSound)
                    AudioSource.PlayOneShot(ButtonUpSound);
            }

            if (player.GetButtonDown(RewiredActionName) && Action == Actions.HoldForX)
            {
                holding = true;
                if (ButtonDownSound)
                    AudioSource.PlayOneShot(ButtonDownSound);
            }
            if (player.GetButtonUp(RewiredActionName) && Action == Actions.HoldForX)
            {
                holding = false;
                if (ButtonUpSound)
                    AudioSource.PlayOneShot(ButtonUpSound);
            }
        }
    }

    public void DownTest()
    {
    }

    public void UpTest()
    {
    }

    /// <summary>
    /// Controller selection is passed to SelectableObject only when Action is not Selection, and
    /// only while the Button is enabled and interactable.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        if (!Button.interactable || !Button.enabled) return;
        if (Action != Actions.Selection && selectableObject != null)
        {

            selectableObject.ControllerSelect();
         
        }
    }

    /// <summary>
    /// For Press, only the down sound plays here, because the Button's own click runs the action.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!Button.interactable || !Button.enabled) return;
        if (Action == Actions.Hold)
        {
            Button.onClick.Invoke();
            // This stays non-interactable while held so the Button's own click does not fire a
            // second time on release; pointer exit restores it, and pointer up restores it on the
            // next Update, after the click event.
            Button.interactable = false;
            lockedByPointer = true;
        }
        else if (Action == Actions.HoldForX)
        {
            holding = true;
            Button.interactable = false;
            lockedByPointer = true;
        }
        if (ButtonDownSound)
            AudioSource.PlayOneShot(ButtonDownSound);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Only enabled is checked, not interactable, because Hold and HoldForX made the Button
        // non-interactable on pointer down. Checking interactable would drop their release.
        if (!Button.enabled) return;
        if (Action == Actions.Hold)
        {
            EventTrigger.OnPointerUp(null);
            restorePending = lockedByPointer;
        }
        else if (Action == Actions.HoldForX)
        {
            holding = false;
            restorePending = lockedByPointer;
        }

        if (ButtonUpSound)
            AudioSource.PlayOneShot(ButtonUpSound);
    }

    /// <summary>
    /// Leaving the button cancels a hold and restores interactability taken on pointer down, so a drag off the button
    /// cannot leave it locked.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!Button.enabled) return;
        if (lockedByPointer) Button.interactable = true;
        lockedByPointer = false;
        restorePending = false;
        holding = false;
        // Exit is passed on even while the Button is non-interactable, unlike pointer enter.
        if (selectableObject)
        {
            selectableObject.PointerExit();

        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Button.interactable || !Button.enabled) return;
        if (selectableObject)
        {
            selectableObject.PointerEnter();
            
 
        }
    }
}
