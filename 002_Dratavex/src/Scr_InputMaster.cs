/*
 * Reads player 0's Rewired actions every frame and turns them into game events: advancing
 * dialogue, skipping, pausing, and steering a radial choice wheel with a smoothed stick. Update
 * pulls raw buttons and axes, FixedUpdate eases the choice vector toward the raw stick, and
 * ProcessInput uses the eased angle and distance to highlight the nearest choice box, drive the
 * wheel and run an optional countdown that picks a choice when it expires. It also resolves which
 * controller element is bound to an action and which glyph sprite to show for it, raising
 * onHardwareTypeChanged when the player switches controller type. Controller maps are swapped in a
 * stack-like way through EnableMap and DisableMap.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class Scr_InputMaster : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake or lazily by Instance; any later copy destroys its parent object.
    /// </summary>
    private static Scr_InputMaster instance;

    // For Text Swapping
    [Header("Glyphs")]
    [SerializeField]
    private GlyphBank defaultGlyphs;
    [SerializeField]
    private GlyphBank mouseGlyphs;
    [SerializeField]
    private List<GlyphBank> glyphBanks = new List<GlyphBank>();

    private const int playerId = 0;

    /// <summary>
    /// Raised from OnLastActiveControllerChanged so prompts can refresh their glyphs; not raised
    /// when switching between two controllers of the same hardware type.
    /// </summary>
    public delegate void OnHardwareTypeChanged();
    public OnHardwareTypeChanged onHardwareTypeChanged;

    private Player player;

    //store multiple disabledplayer maps
    private List<List<ControllerMap>> disabledPlayerMaps = new List<List<ControllerMap>>();

    /// <summary>
    /// choiceMovement is the eased stick vector used for selection, rawChoiceMovement the latest
    /// raw axes, and cameraChoiceMovement a slower-eased copy exposed for the camera.
    /// </summary>
    private Vector2 choiceMovement;
    private Vector2 rawChoiceMovement;
    private Vector2 cameraChoiceMovement;

    private bool acceptingInput;

    /// <summary>
    /// choiceAngle is in radians from Atan2 of the eased vector; choiceDist is its length capped at
    /// 1.
    /// </summary>
    private float choiceAngle;
    private float choiceDist;

    private Vector2 camMovement;

    private Vector2 curserMovement;

    private bool submit;
    private bool advance;
    private bool cancel;
    private bool pause;
    private bool unpause;
    private bool toggleAutoplay;
    private bool skipInt;
    private bool channelLeft;
    private bool channelRight;
    private bool resistButton1Pressed;
    private bool resistButton2Pressed;

    private float ffwdTrigger;
    private float rewindTrigger;


    /// <summary>
    /// Index of the highlighted choice, or -1 when none is highlighted or no choice is pending.
    /// </summary>
    private int toggledChoice;

    /// <summary>
    /// Minimum eased stick length before any choice can be highlighted.
    /// </summary>
    private float analogSensitivity = 0.2f;
    /// <summary>
    /// Largest angular gap at which a choice can still be highlighted, in the same units as the
    /// choice angles.
    /// </summary>
    private float optionSelectAngleRange = 0.4f;
    /// <summary>
    /// Fraction of the remaining distance closed per FixedUpdate step: 0.15 for selection, 0.05 for
    /// the camera.
    /// </summary>
    private float lerpDrag = 0.15f;
    private float camLerpDrag = 0.05f;

    /// <summary>
    /// Debounce for Advance: true for clickWaitTime seconds after an accepted press.
    /// </summary>
    private bool waitOnClick;
    private float clickWaitTime = 0.25f;

    /// <summary>
    /// Countdown state, -1 until StartChoiceTimer runs; timerDefault is the choice index picked if
    /// nothing is highlighted when time runs out.
    /// </summary>
    private float timerRemaining = -1;
    private float timerFull = -1;
    private int timerDefault = -1;
    private bool timerOn = false;

    /// <summary>
    /// Cached because the check scans the scene; refreshed on every active-scene change.
    /// </summary>
    private bool isCurrentSceneGameplayScene;

    /// <summary>
    /// Last controller reported by Rewired, used for binding lookup and hardware change detection.
    /// </summary>
    private Rewired.Controller lastActiveController;

    /// <summary>
    /// Only one roulette is active at a time; see ActiveMultiroulette.
    /// </summary>
    static UiMultiRoulette activeMultiroulette;

    /// <summary>
    /// The first instance keeps its parent alive across scene loads and listens for scene changes;
    /// a duplicate destroys its whole parent hierarchy.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(this.transform.parent.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.transform.parent.gameObject);
            SceneManager.activeSceneChanged += SceneChanged;

        }
    }

    /// <summary>
    /// Registers OnLastActiveControllerChanged so glyph prompts track controller switches.
    /// </summary>
    void Start()
    {
        isCurrentSceneGameplayScene = InGamePlayScene();
        player = ReInput.players.GetPlayer(playerId);
        player.controllers.AddLastActiveControllerChangedDelegate(OnLastActiveControllerChanged);
    }

    /// <summary>
    /// Input must be pulled before ProcessInput reads the flags, so both run in this order each
    /// frame.
    /// </summary>
    void Update()
    {
        PullInputFromRewired();
        ProcessInput();
    }

    /// <summary>
    /// Exponential easing toward the raw stick, or toward zero when choices are not accepting
    /// input. With the stick held at x = 1 from rest, choiceMovement.x goes 0.15, 0.2775, 0.386 per
    /// step, while the camera copy goes 0.05, 0.0975.
    /// </summary>
    private void FixedUpdate()
    {
        Vector2 dest = acceptingInput ? rawChoiceMovement : Vector2.zero;
        choiceMovement.x += (dest.x - choiceMovement.x) * lerpDrag;
        choiceMovement.y += (dest.y - choiceMovement.y) * lerpDrag;
        cameraChoiceMovement.x += (dest.x - cameraChoiceMovement.x) * camLerpDrag;
        cameraChoiceMovement.y += (dest.y - cameraChoiceMovement.y) * camLerpDrag;
    }

    /// <summary>
    /// Button flags are edge-triggered through GetButtonDown, except the two resist buttons, which
    /// report held state.
    /// </summary>
    void PullInputFromRewired()
    {
        if (player == null)
        {
            player = ReInput.players.GetPlayer(Scr_InputMaster.playerId);
        }

        submit = player.GetButtonDown("Submit");
        advance = player.GetButtonDown("Advance");
        cancel = player.GetButtonDown("Cancel");
        pause = player.GetButtonDown("Pause");
        unpause = player.GetButtonDown("Unpause");

        camMovement.x = player.GetAxis("MoveCamHorizontal");
        camMovement.y = player.GetAxis("MoveCamVertical");

        toggleAutoplay = player.GetButtonDown("ToggleAutoplay");
        skipInt = player.GetButtonDown("SkipInt");

        rawChoiceMovement.x = player.GetAxis("ChoiceHorizontal");
        rawChoiceMovement.y = player.GetAxis("ChoiceVertical");

        // Angle and distance come from the eased vector, so selection lags the stick slightly;
        // e.g. eased (0.3, 0.4) gives distance 0.5 and angle about 0.93 radians.
        choiceAngle = Mathf.Atan2(choiceMovement.y, choiceMovement.x);
        choiceDist = Mathf.Sqrt(choiceMovement.x * choiceMovement.x + choiceMovement.y * choiceMovement.y);
        choiceDist = Mathf.Min(1f, choiceDist);

        resistButton1Pressed = player.GetButton("ResistButton1");
        resistButton2Pressed = player.GetButton("ResistButton2");

        channelLeft = player.GetButtonDown("Channel-");
        channelRight = player.GetButtonDown("Channel+");

        rewindTrigger = player.GetAxis("RWND");
        ffwdTrigger = player.GetAxis("FFWD");
    }

    /// <summary>
    /// Fires onHardwareTypeChanged on the first controller seen or when the new controller's
    /// hardware type differs; a second pad of the same type updates the cache silently.
    /// </summary>
    private void OnLastActiveControllerChanged(Player player, Controller controller)
    {
        var oldController = lastActiveController;

        lastActiveController = controller;

        if (oldController == null || oldController.hardwareTypeGuid != lastActiveController.hardwareTypeGuid)
        {
            onHardwareTypeChanged?.Invoke();
        }
    }

    /// <summary>
    /// Looks up the first binding for the action on the last active controller, fetching that
    /// controller from Rewired if none is cached; with no controller at all it searches every
    /// controller. Keyboard and mouse fall back to each other, so a mouse-bound action still
    /// resolves while the keyboard is active. Returns null if nothing matches.
    /// </summary>
    public ActionElementMap GetMap(string rewiredAction)
    {
        if (lastActiveController == null)
        {
            lastActiveController = player.controllers.GetLastActiveController();
            if (lastActiveController == null)
            {
                return player.controllers.maps.GetFirstElementMapWithAction(rewiredAction, true);
            }
        }

        ActionElementMap actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(lastActiveController, rewiredAction, true);

        if (actionElementMap == null)
        {
            if (lastActiveController.type == ControllerType.Keyboard)
            {
                actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(ControllerType.Mouse, rewiredAction, true);
            }
            else if (lastActiveController.type == ControllerType.Mouse)
            {
                actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(ControllerType.Keyboard, rewiredAction, true);
            }
        }

        return actionElementMap;
    }

    //Returns the glyph of the map's element from the bank of its controller (the mouse bank for a mouse
    //ControllerMap). Returns null for keyboard ControllerMaps
    public Sprite GetGlyph(ActionElementMap actionElementMap)
    {
        // A map not tied to a specific controller uses the default bank, and a controller with no
        // bank of matching HardwareName also falls back to it.
        GlyphBank glyphBank = null;

        if (actionElementMap.controllerMap.controller == null)
        {
            glyphBank = defaultGlyphs;
        }
        else
        {
            if (actionElementMap.controllerMap.controllerType == ControllerType.Mouse)
            {
                return mouseGlyphs.Get(actionElementMap.elementIdentifierId);
            }

            if (actionElementMap.controllerMap.controllerType == ControllerType.Keyboard)
            {
                return null;
            }

            glyphBank = glyphBanks.Find(x => x.HardwareName == actionElementMap.controllerMap.controller.hardwareName);

            if (glyphBank == null)
            {
                glyphBank = defaultGlyphs;
            }
        }

        // A missing default bank or an element id absent from the chosen bank yields null.
        Sprite sprite = glyphBank != null ? glyphBank.Get(actionElementMap.elementIdentifierId) : null;

        if (sprite == null)
        {
            return null;
        }

        return sprite;
    }

    //You can use the ActionElementMap in many useful ways.
    public bool TryGetGlyph(ActionElementMap actionElementMap, out Sprite sprite)
    {
        sprite = GetGlyph(actionElementMap);
        return (sprite != null);
    }

    public void ProcessInput()
    {

        // Skip is forwarded regardless of scene or other input.
        if (skipInt)
        {
            Mgr_PlayState.Instance.SkipInt();
        }

        // Cancel first clears any UI selection and ends processing for this frame, so the same
        // press cannot also pause or choose.
        if (cancel && UnityUISelectedObject != null)
        {
            UnityUISelectedObject = null;
            return;
        }

        // Advance only counts in a gameplay scene, outside the debounce window, and when no active
        // UI element holds focus.
        if (advance && isCurrentSceneGameplayScene && !waitOnClick)
        {

            if (UnityUISelectedObject == null || (UnityUISelectedObject != null && !UnityUISelectedObject.activeInHierarchy))
            {
                // StartCoroutine runs WaitOnClick up to its first yield immediately, so
                // waitOnClick is already true before InputTrigger runs.
                StartCoroutine("WaitOnClick");
                InkMaster.ActiveInstance.InputTrigger();
            }
        }

        // The highlight is cleared whenever no choice is pending or the scene is not gameplay.
        if (!Mgr_PlayState.Instance.WaitingForChoice)
        {
            toggledChoice = -1;
        }

        if (!isCurrentSceneGameplayScene)
        {
            toggledChoice = -1;
        }

        // Choice steering is live only while a choice is pending and its input is not yet
        // complete; FixedUpdate also reads this to ease the stick back to zero.
        acceptingInput = isCurrentSceneGameplayScene && Mgr_PlayState.Instance.WaitingForChoice && !Mgr_PlayState.Instance.InputComplete;

        if (acceptingInput && InkMaster.ActiveInstance)
        {
            ChoicesMaster choices = InkMaster.ActiveInstance.ChoiceTarget;

            int cursedChoice = -1;
            float bestGap = 99999.9f;
            float[] gapFactors = new float[choices.choices.Length];

            // Larger option sets get a narrower falloff width: Length / 2 is integer division, so
            // 1 to 3 choices give width 1.5, 4 or 5 give 1.25, 6 or 7 give 1.0; tarot mode forces
            // 0.45.
            float factorDrag = Mathf.Floor(choices.choices.Length / 2);
            factorDrag = Mathf.Max(0, factorDrag - 1);
            float width = 1.5f - factorDrag * 0.25f;
            if (choices.tarotMode) width = 0.45f;

            for (int i = 0; i < choices.choices.Length; i++)
            {
                // The highlight goes to the smallest gap under optionSelectAngleRange, and only
                // when the eased stick is past analogSensitivity; on equal gaps the lower index
                // wins because the comparison is strict.
                float gap = Mathf.Abs(Dratavex.Math.RadianGap(choices.choices[i].GetComponent<Scr_ChoiceBox>().angle, choiceAngle));
                gapFactors[i] = gap / width; //max gap between options is 90 because options are spread over 180 degrees, so we half it.

                if (choiceDist >= analogSensitivity)
                {
                    if (gap < optionSelectAngleRange && gap < bestGap)
                    {
                        cursedChoice = i;
                        bestGap = gap;
                    }
                }
            }

            toggledChoice = cursedChoice;

            for (int i = 0; i < choices.choices.Length; i++)
            {
                float gapFactor = gapFactors[i];
                // Each box gets a strength that fades with angular distance and scales with stick
                // distance. Example: gap 0.5 with width 1.25 gives factor 0.4, then Clamp01(1.2 ×
                // 0.6) = 0.72, times choiceDist 0.5 = 0.36.
                gapFactor = Mathf.Clamp01(1.2f * (1f - gapFactor));
                float powerFactor = gapFactor * choiceDist;
                if (!choices.choices[i])
                {
                    Debug.Log("missing choice inside choice index 4 ");
                }

                if (!choices.choices[i].GetComponent<Scr_ChoiceBox>())
                {
                    Debug.Log("missing choice box 5");
                }
                choices.choices[i].GetComponent<Scr_ChoiceBox>().IsDown(i == toggledChoice, powerFactor);
            }

            // Set Wheel
            
            if (!choices.wheel)
            {
                Debug.Log("missing choice wheel 6");
            }
            // The wheel mirrors the eased stick so its pointer matches the highlight.
            Scr_Wheel wheel = choices.wheel;
            wheel.joystickAng = choiceAngle;
            wheel.joystickDist = choiceDist;

            // The countdown holds while any box plays its evolution animation or a resistant box
            // has been pushed past its resistance.
            bool mentalBlockingFlag = false;
            for (int i = 0; i < choices.choices.Length; i++)
            {
                Scr_ChoiceBox serverBox = choices.choices[i].GetComponent<Scr_ChoiceBox>();
                if (serverBox.evolutionAnimInProgress)
                    mentalBlockingFlag = true;
                if (serverBox.isResistant && serverBox.wasPastResistance)
                    mentalBlockingFlag = true;
            }

            // The countdown also holds while the game is paused.
            if (timerOn && !mentalBlockingFlag && !Mgr_PlayState.IsPaused())
            {

                timerRemaining -= Time.deltaTime;
                // On expiry the highlighted choice wins over timerDefault; with none highlighted,
                // timerDefault must be a valid index into choices. timerOn is not cleared here, so
                // StopChoiceTimer or the end of choice input ends the countdown.
                if (timerRemaining <= 0f)
                {
                    timerRemaining = 0f;
                    if (toggledChoice != -1) timerDefault = toggledChoice;
                    if (!choices.choices[timerDefault])
                    {
                        Debug.Log("missing timer default 8");
                    }
                    if (!choices.choices[timerDefault].GetComponent<Scr_ChoiceBox>())
                    {
                        Debug.Log("missing choice box 9");
                    }
                    choices.choices[timerDefault].GetComponent<Scr_ChoiceBox>().OnChoose();
                }
                // countdownTimeFrac runs from 1 to 0; e.g. 2 s into a 5 s timer gives 0.6.
                wheel.countdownTimeFrac = timerRemaining / timerFull;

            }
        }

        // Only a scene with a pause panel pauses: on the title nothing could unpause.
        if (pause && FindObjectOfType<PausePanelCtrl>() != null)
        {
            if (!Mgr_PlayState.Instance)
                Debug.Log("playstate instance missinhg 10 ");
            Mgr_PlayState.Instance.CallPause();
        }

    }

    /// <summary>
    /// With deactivateOthers, every enabled map is switched off and that set is pushed as one
    /// entry, possibly empty, onto disabledPlayerMaps, so each such call pairs with a DisableMap
    /// call passing true that pops it. Maps named mapName are then enabled.
    /// </summary>
    public void EnableMap(string mapName, bool deactivateOthers)
    {
        if (player == null)
        {
            player = ReInput.players.GetPlayer(Scr_InputMaster.playerId);
        }

        //disable all currently enabled controller maps
        if (deactivateOthers)
        {
            var activeMaps = new List<ControllerMap>();
            
            foreach (ControllerMap map in player.controllers.maps.GetAllMaps())
            {
                if (map.enabled)
                {
                    map.enabled = false;
                    activeMaps.Add(map);
                }
            }
            
            disabledPlayerMaps.Add(activeMaps);
        }

        player.controllers.maps.SetMapsEnabled(true, mapName);

    }

    ////When disabling, also reenable maps stashed when maps were enabled
    public void DisableMap(string mapName, bool reenableStashedMaps)
    {
        // Popping expects at least one stashed entry from an earlier EnableMap with
        // deactivateOthers; nested overlays restore in last-in, first-out order.
        player.controllers.maps.SetMapsEnabled(false, mapName);

        if (reenableStashedMaps)
        {
            //reenable last stashed list of maps and remove them from storage
            foreach (ControllerMap map in disabledPlayerMaps[disabledPlayerMaps.Count - 1])
            {
                map.enabled = true;
            }
            disabledPlayerMaps.RemoveAt(disabledPlayerMaps.Count - 1);
        }
    }

    /// <summary>
    /// Re-evaluated on every active-scene change because the gameplay check depends on scene
    /// contents.
    /// </summary>
    void SceneChanged(Scene current, Scene next)
    {
        isCurrentSceneGameplayScene = InGamePlayScene();
    }

    /// <summary>
    /// A scene counts as gameplay exactly when it contains an InkMaster.
    /// </summary>
    public bool InGamePlayScene()
    {
        if (FindObjectOfType<InkMaster>() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Blocks further Advance presses for clickWaitTime, 0.25 s by default.
    /// </summary>
    IEnumerator WaitOnClick()
    {
        waitOnClick = true;
        yield return new WaitForSeconds(clickWaitTime);
        waitOnClick = false;
    }

    /// <summary>
    /// GenerousTimer stretches the duration, e.g. 5 s with a factor of 2 becomes 10 s. Needs an
    /// active InkMaster with a choice wheel, whose countdown display is reset to full.
    /// </summary>
    public void StartChoiceTimer(float duration = 5f, int choiceDefault = 1)
    {
        if (Mgr_Settings.GenerousTimer)
        {
            duration *= Mgr_Settings.GenerousTimerFactor;
        }

        timerFull = timerRemaining = duration;
        timerDefault = choiceDefault;
        timerOn = true;
        InkMaster.ActiveInstance.ChoiceTarget.wheel.countdownTimeFrac = 1f;
    }

    /// <summary>
    /// Only halts the countdown; the remaining time and wheel fraction stay as they are.
    /// </summary>
    public void StopChoiceTimer()
    {
        timerOn = false;
    }
    
    public bool ResistButton1Pressed => resistButton1Pressed;
    public bool ResistButton2Pressed => resistButton2Pressed;

    public Vector2 CameraChoiceMovement => cameraChoiceMovement;

    public bool IsCurrentSceneGameplayScene => isCurrentSceneGameplayScene;
    /// <summary>
    /// Reads and writes the EventSystem's current selection; setting null deselects.
    /// </summary>
    private GameObject UnityUISelectedObject
    {
        get => EventSystem.current.currentSelectedGameObject;
        set => EventSystem.current.SetSelectedGameObject(value);
    }
    /// <summary>
    /// Found in the scene on first use if no Awake has set it yet.
    /// </summary>
    public static Scr_InputMaster Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Scr_InputMaster>();
            }
            return instance;
        }

    }
    /// <summary>
    /// Fetched on first use, so callers that arrive before Start still get the Rewired player.
    /// </summary>
    public Player Player
    {
        get
        {
            if (player == null)
            {
                return player = ReInput.players.GetPlayer(Scr_InputMaster.playerId);
            }
            return player;
        }
    }
    /// <summary>
    /// Setting deactivates the previous roulette before activating the new one; the new value must
    /// not be null.
    /// </summary>
    public static UiMultiRoulette ActiveMultiroulette
    {
        get => activeMultiroulette;
        set
        {
            if (activeMultiroulette != null)
            {
                activeMultiroulette.Active = false;
            }
            activeMultiroulette = value;
            activeMultiroulette.Active = true;
        }
    }
}
