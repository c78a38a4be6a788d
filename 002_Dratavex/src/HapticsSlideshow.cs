/*
 * Steps a tester through a scripted haptics demo in which each Submit press runs the next slide. A
 * slide sets the caption, may fire a gamepad feedback once, and sets the per-frame function.
 * Update polls the button first and then calls whatever per-frame function the current slide left,
 * so the repeating tick keeps playing until a later slide replaces it.
 */
using UnityEngine;
using TMPro;

public class HapticsSlideshow : MonoBehaviour
{
    public TMP_Text captionDisplay;
    public SO_OneShotGamepadFeedback countVibrationsTest;
    private Rewired.Player rewiredPlayer;

    private System.Action[] slideshowSteps;
    private System.Action currentUpdateFunc;

    private int slideshowStep;



    private int lastTick;
    /// <summary>
    /// Fires ChoiceFillTick whenever the tenth-of-a-second count of Time.time changes, so at most
    /// once per 0.1 seconds.
    /// </summary>
    private void TickRepeatedly()
    {
        int currentTick = Mathf.FloorToInt(Time.time * 10);
        if (currentTick != lastTick)
        {
            lastTick = currentTick;
            Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoiceFillTick);
        }
    }

    private void Start()
    {
        rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);

        // The counting prompt comes one press before the test feedback fires, so the tester knows
        // what to count before feeling it.
        slideshowSteps = new System.Action[]
        {
            () => 
            {
                captionDisplay.text = "Welcome to the haptics test, press X on the gamepad to advance.";
                // Every slide assigns currentUpdateFunc, so leaving a ticking slide stops the
                // tick.
                currentUpdateFunc = null;
            },
            () =>
            {
                captionDisplay.text = "The next time you press X, you'll feel either 2 or 3 vibrations. Please count them.";
                currentUpdateFunc = null;
            },
            () =>
            {
                captionDisplay.text = "If you just felt THREE vibrations, you're receiving PS5 haptics correctly.\n" +
                "If you felt TWO vibrations, you're receiving old-school controller vibrations, and something is wrong.";
                currentUpdateFunc = null;
                Scr_GamepadManager.Instance.PlayGamepadFeedback(countVibrationsTest);
            },
            () =>
            {
                captionDisplay.text = "Here is a single 'choice pop'.";
                currentUpdateFunc = null;
                Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoicePop);
            },
            () =>
            {
                captionDisplay.text = "Here is one more 'choice pop'.";
                currentUpdateFunc = null;
                Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoicePop);
            },
            () =>
            {
                captionDisplay.text = "Here is a short tick being triggered over and over every few frames.";
                currentUpdateFunc = TickRepeatedly;
            },
            () =>
            {
                captionDisplay.text = "Here is another 'choice pop'...";
                currentUpdateFunc = null;
                Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.ChoicePop);
            },
            () =>
            {
                captionDisplay.text = "And now, the repeating tick again.";
                currentUpdateFunc = TickRepeatedly;
            },
            () =>
            {
                captionDisplay.text = "The end.";
                currentUpdateFunc = null;
            }
        };
        
        // The first slide is shown at once, so slideshowStep is already 1 when input starts.
        AdvanceSlideshow();
	}

    private void Update ()
    {
        if (rewiredPlayer != null && rewiredPlayer.GetButtonDown("Submit"))
            AdvanceSlideshow();

        currentUpdateFunc?.Invoke();
	}



    private void AdvanceSlideshow()
    {
        // Past the last slide, further presses do nothing and the final slide's null per-frame
        // function stays in place.
        if (slideshowStep >= slideshowSteps.Length)
            return;

        slideshowSteps[slideshowStep].Invoke();
        slideshowStep++;
    }
}
