/*
 * Plays the game unattended by driving a Rewired custom controller from coroutines. Run starts
 * I_RunAgent, which waits for play mode, hands the active scene to StartNewScene and then waits
 * for endWalkthrough. StartNewScene stops the previous scene coroutine and starts one chosen by
 * scene name, and scene load and unload events call it again. The coroutines write the protected
 * input fields and raise isInputUpdated, and OnRewiredInputUpdate copies those values to the
 * controller on Rewired's next input update. Stalls, missing references and missing minigame
 * controllers are reported through Autopilot.AgentFailure.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ink.Runtime;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;


public abstract class SelravexPlayerBot : AutopilotAgentBase
{
    // ---- STATE & SETTINGS ----

    private const string LOG_TITLE = "Player Bot";
    private const string LOG_PALETTE = "#62d2a2";
    /// <summary>
    /// Used both as the limit on the Ink reference search and as the stall timeout in
    /// CheckForInkFailure, measured in game-time seconds.
    /// </summary>
    private const int MAX_INK_WAIT_TIME = 10;    // seconds before we assume the story is stuck

    // Ink references
    protected InkMaster inkMain;
    /// <summary>
    /// Fetched from inkMain.InkStory; whenever either reference is missing, both are cleared and
    /// searched for again together.
    /// </summary>
    protected Story inkStory;

    protected bool endWalkthrough;

    // Rewired
    private Rewired.Player player;
    private CustomController controller;
    /// <summary>
    /// One-shot flag: a coroutine sets it after changing the input fields below, and
    /// OnRewiredInputUpdate clears it once it has copied them to the controller.
    /// </summary>
    protected bool isInputUpdated;
    protected bool pressAdvanceButton;
    protected bool pressClosePhoneButton;
    /// <summary>
    /// Drives both trigger axes at once, to 1 when true and 0 when false.
    /// </summary>
    protected bool pressResistantButtons;
    protected Vector2 joystickDir;

    /// <summary>
    /// When true, I_ProgressGameScene ends the run at the first resolved choice, reporting success
    /// if the stick pointed right (x &gt; 0) and failure otherwise.
    /// </summary>
    public bool DEBUG_QuickOutAtFirstChoice { get; set; }

    /// <summary>
    /// Handle of the per-scene coroutine, kept so StartNewScene can replace it and
    /// CheckForInkFailure can stop it.
    /// </summary>
    private Coroutine crtRunScene;
    /// <summary>
    /// Raised by OnSubtitlesUpdated and cleared by I_ProgressGameScene once it has reacted to the
    /// new line.
    /// </summary>
    private bool newDialogue;



    // ---- PUBLIC METHODS ----

    public override void Initialise() { }

    public override void Run()
    {
        StartCoroutine(I_RunAgent());
    }

    public override void Destroy()
    {
        // Removes the custom controller that I_GetRewiredReferences created before the object is
        // destroyed.
        ReInput.controllers.DestroyCustomController(controller);
        Destroy(gameObject);
    }


    // ---- MESSAGE HANDLERS ----

    // Send inputs to Rewired
    private void OnRewiredInputUpdate()
    {
        // Nothing is sent until I_GetRewiredReferences has created the controller, and nothing is
        // sent again until a coroutine raises the flag.
        if (controller != null && isInputUpdated) {
            controller.SetButtonValue("ButtonSouth", pressAdvanceButton);
            controller.SetButtonValue("ButtonEast", pressClosePhoneButton);
            controller.SetAxisValue("JoystickX", joystickDir.x);
            controller.SetAxisValue("JoystickY", joystickDir.y);
            float triggerValue = (pressResistantButtons)? 1f : 0f;
            controller.SetAxisValue("Left Trigger", triggerValue);
            controller.SetAxisValue("Right Trigger", triggerValue);

            // Clearing the flag makes each change go out once rather than on every input update.
            isInputUpdated = false;
        }
    }

    // Message handler and wireup
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        PrettyPrint.pprint("Loaded scene '" + scene.name + ".'",
            label: LOG_TITLE, color: LOG_PALETTE);
        
        StartNewScene(scene);
    }

    // Message handler and wireup
    private void OnSubtitlesUpdated()
    {
        newDialogue = true;
    }

    // Message handler and wireup
    private void OnSceneUnloaded(Scene scene)
    {
        PrettyPrint.pprint("Unloaded scene '" + scene.name + ".'",
            label: LOG_TITLE, color: LOG_PALETTE);
        
        // After an unload, whichever scene is now active gets a fresh coroutine, so its progress
        // loop starts again from its beginning.
        StartNewScene(SceneManager.GetActiveScene());
    }


    // ---- I_COROUTINES ----

    protected IEnumerator I_GetInkReferences()
    {
        // The search runs only when a reference is missing. Both are reset so a stale InkMaster is
        // never kept alongside a null story.
        if (inkMain == null || inkStory == null) {
            inkMain = null;
            inkStory = null;
            float startTime = Time.time;
            while (inkStory == null) {
                // Gives up after MAX_INK_WAIT_TIME seconds of game time. The check after the loop
                // then reports the failure.
                if (Time.time - startTime > MAX_INK_WAIT_TIME) {
                    break;
                }
                // Ink references
                if (inkMain == null) {
                    inkMain = FindObjectOfType<InkMaster>();
                }
                if (inkMain != null) {
                    // InkStory may still be null for a few frames after InkMaster appears, so the
                    // loop keeps polling it once per frame.
                    inkStory = inkMain.InkStory;
                }
                // Loop again next frame
                yield return null;
            }
            // Were we successful in getting a hold of our reference?
            if (inkMain == null || inkStory == null) {
                Autopilot.AgentFailure(this, "Autopilot fail! Could not find Ink references in scene '" + SceneManager.GetActiveScene().name + ".'");
                yield break;
            }
        }
    }

    protected IEnumerator I_GetRewiredReferences()
    {
        if (player == null || controller == null) {
            // Rewired inputs
            player = ReInput.players.GetPlayer(0);
            if (player == null) {
                Autopilot.AgentFailure(this, "Autopilot fail! No Rewired player present in scene '" + SceneManager.GetActiveScene().name + ".");
                yield break;
            }
            // Creates custom controller 0 and assigns it to player 0. It then loads and enables
            // the "Default" and "Dialogue" map categories in their "Default" layout, so the button
            // and axis names used by OnRewiredInputUpdate resolve.
            controller = ReInput.controllers.CreateCustomController(0);
            player.controllers.AddController(controller, true);
            player.controllers.maps.LoadMap(controller.type, 0, "Default", "Default", true);
            player.controllers.maps.LoadMap(controller.type, 0, "Dialogue", "Default", true);
        }
    }

    protected virtual void ResolveChoicePoint()
    {
        ChoicesMaster choiceTarget = InkMaster.ActiveInstance.ChoiceTarget;
        // Pick a random, but viable choice
        int i;
        // Draws random indices until it finds a box not marked unselectable. The choice is random,
        // so repeated runs walk different branches.
        do {
            i = UnityEngine.Random.Range(0, choiceTarget.choices.Length);
        } while (choiceTarget.choices[i].GetComponent<Scr_ChoiceBox>().isUnselectable);
        Scr_ChoiceBox choice = choiceTarget.choices[i].GetComponent<Scr_ChoiceBox>();

        // Choose a direction based on the prospective choice
        switch (choice.side) {
            case Scr_ChoiceBox.ChoiceSide.up:
                // Up and down choices get a fixed unit stick direction.
                joystickDir.Set(0, 1);
                break;
            case Scr_ChoiceBox.ChoiceSide.down:
                joystickDir.Set(0, -1);
                break;
            // A left choice's angle already lies in the left half-plane.
            case Scr_ChoiceBox.ChoiceSide.left:
            case Scr_ChoiceBox.ChoiceSide.right:
                // choice.angle is treated as radians. For example, an angle of 0 gives (1, 0),
                // straight right, and 3π/4 gives about (-0.71, 0.71), up and to the left.
                joystickDir.Set(Mathf.Cos(choice.angle), Mathf.Sin(choice.angle));
                break;
        }
        // Resistant choices also need both triggers held, so the trigger axes follow this flag.
        pressResistantButtons = choice.isResistant;

        isInputUpdated = true;

    }

    protected void ClearCustomInput()
    {
        // Reset custom input
        pressAdvanceButton = pressClosePhoneButton = false;
        pressResistantButtons = false;
        joystickDir.Set(0, 0);
        // Raising the flag pushes the zeroed values out, releasing every button and centring the
        // stick.
        isInputUpdated = true;
    }

    protected void CheckForInkFailure(float lastProgression)
    {
        // Check if we've failed
        string agentFailMsg = "";
        // A story with no identifying tag fails the run. The timeout check below runs afterwards,
        // so when both apply, its message is the one reported.
        if (inkStory != null && Helper_Ink.GetLastIdentifyingTag(inkStory) == null)
        {
            agentFailMsg = "Walkthrough agent failed to find tag after "
                + SceneManager.GetActiveScene().name + ":" + inkMain.ClipList.CurrentClip.xTag + "!";
        }
        // Time spent in an interstitial never counts as a stall. Otherwise, more than
        // MAX_INK_WAIT_TIME seconds without progress fails the run.
        if (!inkMain.PlayingInterstitial && (Time.time - lastProgression) > MAX_INK_WAIT_TIME) {
            agentFailMsg = "Walkthrough agent timed out at "
                + SceneManager.GetActiveScene().name + ":" + inkMain.ClipList.CurrentClip.xTag + "!";
        }

        if (agentFailMsg != "") {
            Autopilot.AgentFailure(this, agentFailMsg);
            // After reporting the failure, the scene coroutine is stopped so it sends no further
            // input.
            StopCoroutine(crtRunScene);
        }
    }

    private IEnumerator I_RunAgent()
    {
        // Wait for editor to start playing
        while (!Application.isPlaying) {
            yield return null;
        }

        // Wall-clock time, not game time, so the reported duration includes any time the game
        // spent paused.
        System.DateTime startTime = System.DateTime.Now;

        // Wait for scene to be loaded
        StartNewScene(SceneManager.GetActiveScene());

        // Wait for end condition
        while (!endWalkthrough) {
            yield return null;
        }
        System.TimeSpan timeSpan = System.DateTime.Now - startTime;
        // Prints minutes:seconds.milliseconds. For example, 75.5 seconds prints as "01:15.500",
        // since D2 only pads values below 10.
        PrettyPrint.pprint(
            $"Finished walkthrough ({timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D2}).",
            label: LOG_TITLE, color: LOG_PALETTE);
    }

    private void StartNewScene(Scene scene)
    {
        PrettyPrint.pprint("Walkthrough: Starting scene '" + scene.name + ".'",
            label: LOG_TITLE, color: LOG_PALETTE);
        
        // Stop any active coroutine
        if (crtRunScene != null) {
            // The old coroutine is stopped even when the new scene name matches no case below,
            // which leaves the bot idle in that scene.
            StopCoroutine(crtRunScene);
        }

        string name = scene.name;
        // Minigames usually end in _MG
        if (name.EndsWith("_MG")) {
            // The "_MG" suffix is tested first, so a name such as "E1_2_MG" is treated as a
            // minigame.
            crtRunScene = StartCoroutine(I_ProgressMinigame());
        }
        // Main scenes can start with any EpXXXXX_XXX_XXX
        else if (Regex.Match(name, @"E[0-9]+_[0-9]+").Length > 0) {
            // Matches "E", digits, "_" and digits anywhere in the name. For example, "E12_3_Intro"
            // matches, while "Title" and "Splash" do not.
            crtRunScene = StartCoroutine(I_ProgressGameScene());
        }
        else if (name == "Splash") {
            crtRunScene = StartCoroutine(I_ProgressSplash());
        }
        else if (name == "Title") {
            crtRunScene = StartCoroutine(I_ProgressTitle());
        }
    }

    protected virtual IEnumerator I_ProgressSplash()
    {
        yield return StartCoroutine(I_GetRewiredReferences());

        // Keep pressing advance until we get control.
        FtuxController ftux = FindObjectOfType<FtuxController>();
        // Every half second, presses advance for a single frame until an FtuxController exists in
        // the scene.
        while (ftux == null) {
            yield return new WaitForSeconds(0.5f);
            isInputUpdated = true;
            pressAdvanceButton = true;
            yield return null;
            isInputUpdated = true;
            pressAdvanceButton = false;
            ftux = FindObjectOfType<FtuxController>();
        }

        // Skip disclaimer
        yield return new WaitForSeconds(1.5f);
        // After 1.5 seconds, a one-frame advance press dismisses the disclaimer.
        isInputUpdated = true;
        pressAdvanceButton = true;
        yield return null;
        isInputUpdated = true;
        pressAdvanceButton = false;

        // Wait for input
        yield return new WaitForSeconds(3f);
        // Holds the stick right for half a second and then taps advance once, leaving the splash
        // scene.
        joystickDir.x = 1f;
        isInputUpdated = true;
        yield return new WaitForSeconds(0.5f);
        joystickDir.x = 0f;
        pressAdvanceButton = true;
        isInputUpdated = true;
        yield return null;
        isInputUpdated = true;
        pressAdvanceButton = false;
        yield return null;    // Give it a few frames for the transition
        ClearCustomInput();
    }

    protected virtual IEnumerator I_ProgressTitle()
    {
        yield return StartCoroutine(I_GetRewiredReferences());
        
        // Wait for the title to settle, then press 'menu advance'
        yield return new WaitForSeconds(1.5f);
        // The same one-frame tap used elsewhere: press, wait one frame, release.
        isInputUpdated = true;
        pressAdvanceButton = true;
        yield return null;
        isInputUpdated = true;
        pressAdvanceButton = false;

        this.ClearCustomInput();
    }

    protected virtual IEnumerator I_ProgressGameScene()
    {
        // progress holds the current clip's End value after each advance. lastProgression records
        // the last time that value changed or an interstitial was playing.
        float prevProgress = 0f;
        float progress = 0f;
        float lastProgression = Time.time;

        var dialogueSubtitles = FindObjectOfType<DialogueSubtitles>();
        if (dialogueSubtitles) {
            dialogueSubtitles.onSubtitlesUpdated += OnSubtitlesUpdated;
        }


        // Reference setup
        while (true) {
            if (inkMain == null || inkStory == null) {
                yield return StartCoroutine(I_GetInkReferences());
            }
            if (player == null || controller == null) {
                yield return StartCoroutine(I_GetRewiredReferences());
            }

            // Each pass waits for a subtitle update, pauses for one second, then taps advance and
            // close-phone together for one frame.
            while (inkStory.canContinue) {
                float waitStart = Time.time;
                while (!newDialogue) {
                    // The wait times out from its own start; an interstitial restarts it.
                    if (inkMain.PlayingInterstitial) waitStart = Time.time;
                    else if (Time.time - waitStart > MAX_INK_WAIT_TIME) CheckForInkFailure(waitStart);
                    yield return null;
                }
                // Consumes the update so the next pass waits for a fresh subtitle line.
                newDialogue = false;

                yield return new WaitForSeconds(1f);
                isInputUpdated = true;
                pressAdvanceButton = pressClosePhoneButton = true;
                yield return null;
                isInputUpdated = true;
                pressAdvanceButton = pressClosePhoneButton = false;

                // Make sure we haven't stalled waiting for input that isn't happening
                progress = (float)inkMain.ClipList.CurrentClip.End;
                // Counts as progress when the clip end moves or an interstitial plays. For
                // example, if End stays at 12.0 with no interstitial, lastProgression stays put
                // and the run fails once 10 seconds have passed.
                if (!Mathf.Approximately(progress, prevProgress) || inkMain.PlayingInterstitial) {
                    lastProgression = Time.time;
                }
                prevProgress = progress;

                CheckForInkFailure(lastProgression);
            }

            // At the story's end the bot simply idles one frame per loop.
            if (inkMain.atEnd) {
                yield return null;
            }
            else if (inkStory.currentChoices.Count > 0) {
                // Click through timing windows until we have a selection point
                inkMain.Continue(false);
                // Continues without auto-advancing, then waits half a second before choosing.
                yield return new WaitForSeconds(0.5f);

                // Pick a random choice
                ResolveChoicePoint();

                // Waits for the story to accept the choice, checking for a stall every frame.
                while (inkMain != null && !inkStory.canContinue) {
                    CheckForInkFailure(lastProgression);
                    yield return null;
                }

                if (DEBUG_QuickOutAtFirstChoice) {
                    // A positive stick x means a right-half choice was picked, which counts as a
                    // pass.
                    if (joystickDir.x > 0) {
                        Autopilot.AgentSuccess(this);
                    }
                    else {
                        Autopilot.AgentFailure(this, "Faking a 'failure' for testing purposes");
                    }
                    yield break;    // Exit this function if debugging
                }

                // Releases the stick and triggers once the choice has been accepted.
                ClearCustomInput();
            }

            else {
                yield return null;
            }

            // Runs once per outer loop, so a stall is caught even on passes that only yield a
            // frame.
            CheckForInkFailure(lastProgression);
        }

    }

    protected virtual IEnumerator I_ProgressMinigame()
    {
        yield return new WaitForSeconds(1f);

        // The active scene's name is the default for the log. The loop below prefers the first
        // loaded scene whose name contains "_MG".
        string sceneName = SceneManager.GetActiveScene().name;
        Scr_MinigameControl minigameControl = FindObjectOfType<Scr_MinigameControl>();
        if (minigameControl == null) {
            // Friendly print name for logging
            for (int i=0; i<SceneManager.sceneCount; i++) {
                string sceneName2 = SceneManager.GetSceneAt(i).name;
                if (sceneName2.Contains("_MG")) {
                    sceneName = sceneName2;
                    break;
                }
            }
            Autopilot.AgentFailure(this, "No minigame controller of type 'Scr_MinigameControl' found in scene '" + sceneName + "'!");
            yield break;
        }
        // The minigame resolves itself through its controller; the bot sends no input to it.
        minigameControl.ChooseRandomEnding();
    }


    // ---- PRIVATE METHODS ----

    private void Start()
    {
        // Keeps the bot alive across scene loads, so its coroutines and event handlers survive
        // scene changes.
        DontDestroyOnLoad(this);

        // We need to track controller inputs even when the game is not in focus, otherwise we run
        // into Unity threading issues when trying to access our local resources.
        ReInput.configuration.ignoreInputWhenAppNotInFocus = false;
    }

    // Enable/disable message handlers
    private void OnEnable()
    {
        // Every subscription here is removed in OnDisable, so a disabled bot neither sends input
        // nor reacts to scene changes.
        ReInput.InputSourceUpdateEvent += OnRewiredInputUpdate;

        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
        
    }
    private void OnDisable()
    {
        ReInput.InputSourceUpdateEvent -= OnRewiredInputUpdate;

        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }
}
