/*
 * Tracks whether the first Rewired player is rapidly pressing, or holding, any of a configured set
 * of buttons, and exposes the result as IsMashing. Start fetches player 0, and Update does nothing
 * until that player exists. After that, Update runs CheckMashing every frame, which reads this
 * frame's button-down events, turns the flag on or off, and records the GameTime of the latest
 * press. newPressHappened is only ever set to true inside this class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class ButtonMashingListener : MonoBehaviour
{
    [Header("Mashing parameters")]

    [Tooltip("Any button-press delay longer than this is considered not mashing.")]
    public float maxMashingDelay = 0.5f;

    [Tooltip("Which button presses do we listen for?")]
    public List<string> listenedButtons = new List<string>();

    [Tooltip("Listen for button-hold, instead of rapid presses")]
    public bool isListeningForHold = false;

    public bool IsMashing { get; private set; }

    private Player rewiredPlayer = null;
    private float lastButtonTime = 0;

    [HideInInspector]
    public bool newPressHappened = false;

    private void CheckMashing()
    {
        bool pressed = false;

        foreach (string button in listenedButtons)
        {
            // Only the first listened button that went down this frame matters, so the loop stops
            // at the first match.
            if (rewiredPlayer.GetButtonDown(button))
            {
                pressed = true;
                newPressHappened = true;

                break;
            }
        }

        // In hold mode a listened press starts mashing, but it only stops once GetAnyButton
        // reports no button held at all, listened or not.
        if (isListeningForHold)
        {
            if (IsMashing)
            {
                if (!rewiredPlayer.GetAnyButton())
                {
                    StopMashing();
                }
            }
            else if (pressed)
            {
                StartMashing();
            }
        }
        else
        {
            // Mashing needs two presses closer than maxMashingDelay. With 0.5, presses at 1.0 and
            // 1.3 give a gap of 0.3, which starts it. With no later press, it stops on the first
            // frame past 1.8.
            if (IsMashing)
            {
                // stop mashing
                if (GameTime.time - lastButtonTime > maxMashingDelay)
                {
                    StopMashing();
                }
            }
            else if (pressed)
            {
                // start mashing
                if (GameTime.time - lastButtonTime < maxMashingDelay)
                {
                    StartMashing();
                }
            }
        }

        // The press time is updated after the checks above, so they measure from the previous
        // press.
        if (pressed) lastButtonTime = GameTime.time;
    }

    private void StartMashing()
    {
        IsMashing = true;
    }

    private void StopMashing()
    {
        IsMashing = false;
    }


    // Use this for initialization
    IEnumerator Start()
    {
        rewiredPlayer = ReInput.players.GetPlayer(0);

        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        if (rewiredPlayer == null)
        {
            return;
        }

        CheckMashing();
    }
}
