/*
 * Runs two minigames. E103LogoDesign lets the player build a logo from three roulettes. Each
 * roulette move cross-dissolves one sprite layer to the newly selected sprite, and confirming
 * writes the three chosen indices to Ink variables. E103PhoneStaredown is a timed tug-of-war. A
 * physics step pulls a 0–1 score down by gravity and pushes it up with button presses, while a
 * coroutine runs the clock, camera cuts, focus effects and the final win or lose sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Klak.Motion;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Three roulettes each drive one layer of the logo: worm, drama and frame. Each sprite list is
/// indexed by its roulette's selected option, so a list needs at least as many entries as its
/// roulette has options.
/// </summary>
public class E103LogoDesign : Scr_MinigameControl
{


    [Header("Minigame properties")]
    [SerializeField]
    private List<Sprite> wormSprites = new List<Sprite>();
    [SerializeField]
    private List<Sprite> dramaSprites = new List<Sprite>();
    [SerializeField]
    private List<Sprite> frameSprites = new List<Sprite>();

    [Header("Logo change animations")]
    [SerializeField]
    private float logoChangeTime = 0.1f;

    [Header("Haptics")]
    [SerializeField]
    private SO_OneShotGamepadFeedback changeElementHaptic;

    [Header("Save system")]
    [SerializeField]
    private string wormChoiceInkSaveStr;
    [SerializeField]
    private string dramaChoiceInkSaveStr;
    [SerializeField]
    private string frameChoiceInkSaveStr;

    [Header("Scene references")]
    [SerializeField]
    private View mainShot;
    [SerializeField]
    private UiMultiRoulette mainMultiRoulette;
    [SerializeField]
    private UiMultiRoulette confirmMenu;
    [SerializeField]
    private UiRoulette wormRoulette;
    [SerializeField]
    private UiRoulette dramaRoulette;
    [SerializeField]
    private UiRoulette frameRoulette;
    [SerializeField]
    private SpriteRenderer wormRenderer;
    [SerializeField]
    private SpriteRenderer dramaRenderer;
    [SerializeField]
    private SpriteRenderer frameRenderer;
    [SerializeField] 
    private SpriteRenderer backdrop;
    [SerializeField] 
    private GameObject confirmScreen;

    private Player rewiredPlayer;
    /// <summary>
    /// Each layer keeps its own dissolve coroutine handle, so a new move on one roulette only
    /// interrupts that layer's animation. This handle belongs to the frame layer.
    /// </summary>
    private Coroutine crtChangeLogo;
    private Coroutine crtChangeWorm;
    private Coroutine crtChangeDrama;
    /// <summary>
    /// Holds the ID of the shader property "_Level", cached in BeginGameplay. Every dissolve call
    /// reads and writes the material through it.
    /// </summary>
    private int hash_dissolveParam;
    private bool finishMGLoop;

    public override int NumEndings { get { return 1; } }

    /// <summary>
    /// Restarts the dissolve for whichever roulette moved. Stopping the old coroutine first
    /// prevents two animations from writing the same material at once.
    /// </summary>
    private void OnRouletteMove(UiRoulette roulette)
    {
        if(roulette == wormRoulette)
        {
            if(crtChangeWorm != null) StopCoroutine(crtChangeWorm);
            crtChangeWorm = StartCoroutine(I_AnimateLogoChange(wormRoulette, wormSprites, wormRenderer));
        }
        else if(roulette == dramaRoulette)
        {
            if(crtChangeDrama != null) StopCoroutine(crtChangeDrama);
            crtChangeDrama = StartCoroutine(I_AnimateLogoChange(dramaRoulette, dramaSprites, dramaRenderer));
        }
        else if(roulette == frameRoulette)
        {
            if(crtChangeLogo != null) StopCoroutine(crtChangeLogo);
            crtChangeLogo = StartCoroutine(I_AnimateLogoChange(frameRoulette, frameSprites, frameRenderer));
        }
    }

    private void OnRouletteFinished()
    {
        finishMGLoop = true;
    }

    /// <summary>
    /// Takes logoChangeTime to run. For the first half, the dissolve goes from its current value up
    /// to 1, then the sprite is swapped, and for the second half it falls back to 0. Because it
    /// starts from the value read off the material, an interrupted animation resumes smoothly
    /// instead of jumping.
    /// </summary>
    IEnumerator I_AnimateLogoChange(UiRoulette roulette, List<Sprite> spriteList, SpriteRenderer render)
    {
        float startTime = GameTime.time;
        float startDissolve = render.material.GetFloat(hash_dissolveParam);
        
        Scr_GamepadManager.Instance.PlayGamepadFeedback(changeElementHaptic);
        
        // elapsed is a fraction of logoChangeTime and is updated after each write, so the first
        // frame writes startDissolve unchanged. For example, with startDissolve 0 and elapsed
        // 0.25, the write is 0 + 1 × 0.25 × 2 = 0.5.
        float elapsed = 0;
        while (elapsed < 0.5f)
        {
            render.material.SetFloat(hash_dissolveParam, startDissolve + (1 - startDissolve) * elapsed * 2);
            
            elapsed = (GameTime.time - startTime) / logoChangeTime;
            yield return null;
        }

        // The sprite is swapped while the layer is fully dissolved, so the change happens out of
        // sight.
        render.sprite = spriteList[roulette.selectedRouletteOption];
        
        render.material.SetFloat(hash_dissolveParam, 1);
        
        // This value is used only for the first pass of the loop, which writes 1. After that,
        // elapsed is recomputed from startTime, so the second half continues the same clock. At
        // elapsed 0.75 the write is (1 − 0.75) × 2 = 0.5.
        elapsed = 0.5f;
        while (elapsed < 1)
        {
            render.material.SetFloat(hash_dissolveParam, (1 - elapsed) * 2);
            
            elapsed = (GameTime.time - startTime) / logoChangeTime;
            yield return null;
        }

        // Forces the final value to exactly 0, since the last frame of the loop can stop short of
        // it.
        render.material.SetFloat(hash_dissolveParam, 0);
    }
    
    public override void ChooseRandomEnding() { FinishMinigame(-1); }

    /// <summary>
    /// Saves the three selected indices into Ink global variables, then ends the minigame with the
    /// value -1.
    /// </summary>
    public void ConfirmDone()
    {
        Mgr_InkVariables.Instance.ChangeGlobalVar(wormChoiceInkSaveStr, wormRoulette.selectedRouletteOption, true);
        Mgr_InkVariables.Instance.ChangeGlobalVar(dramaChoiceInkSaveStr, dramaRoulette.selectedRouletteOption, true);
        Mgr_InkVariables.Instance.ChangeGlobalVar(frameChoiceInkSaveStr, frameRoulette.selectedRouletteOption, true);
        FinishMinigame(-1);
    }

    /// <summary>
    /// Shows the confirm screen and hands input to the confirm menu's multi-roulette. CancelDone
    /// reverses both steps.
    /// </summary>
    public void CheckConfirm()
    {
        confirmScreen.SetActive(true);
        Scr_InputMaster.ActiveMultiroulette = confirmMenu;
    }
    
    
    public void CancelDone()
    {
        confirmScreen.SetActive(false);
        Scr_InputMaster.ActiveMultiroulette = mainMultiRoulette;
    }
    /// <summary>
    /// Hides the confirm screen, caches the dissolve property ID, cuts to the main shot and gives
    /// input to the main multi-roulette.
    /// </summary>
    protected override void BeginGameplay()
    {
        confirmScreen.SetActive(false);
        rewiredPlayer = ReInput.players.GetPlayer(0);
        hash_dissolveParam = Shader.PropertyToID("_Level");
        
        ViewController.ChangeShotToInstant(mainShot, 0, 0);
        
        Scr_InputMaster.ActiveMultiroulette = mainMultiRoulette;
    }

    /// <summary>
    /// The subscriptions here are mirrored one for one in OnDisable, so handlers are not added
    /// twice when the object is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        wormRoulette.onMove += OnRouletteMove;
        dramaRoulette.onMove += OnRouletteMove;
        frameRoulette.onMove += OnRouletteMove;
        
        mainMultiRoulette.onEndMulti += OnRouletteFinished;
    }

    private void OnDisable()
    {
        wormRoulette.onMove -= OnRouletteMove;
        dramaRoulette.onMove -= OnRouletteMove;
        frameRoulette.onMove -= OnRouletteMove;
        
        mainMultiRoulette.onEndMulti -= OnRouletteFinished;
    }
}

/// <summary>
/// The outcome rests on along, a score from 0 to 1. MinigameFixedUpdate moves it, and
/// BeginGameplayCoroutine reads it once time runs out.
/// </summary>
public class E103PhoneStaredown : Scr_MinigameControl
{
    //-================-
    //- Inspector settings
    //-================-

    [Header("Minigame properties")]
    [Tooltip("Time in seconds")]
    public float minigameLength = 20f;
    [Tooltip("Percentage along the UI bar that marks successful resistance")]
    [Range(0f, 1f)]
    public float successThreshold = 0.95f;
    [Tooltip("How fast the marker returns to 'Give phone'")]
    public float markerGravity = -1f;
    [Tooltip("How much mashing the buttons will push against the downward gravity")]
    public float mashingThrust = 1.5f;
    [Tooltip("The furthest the marker can move along the bar, + or -")]
    public float markerMaxRange = 350f;
    [Tooltip("A list of the timings at which we'll cut back and forth between shots")]
    public List<float> cutTimeCodes = new List<float>();
    /// <summary>
    /// These are the two ending values passed to FinishMinigame for a win and a loss.
    /// </summary>
    public int inkSuccessVal = 1;
    public int inkFailVal = 2;
    [Tooltip("How the gravity changes over time: x-axis time in minigame; y-axis is a multiplier on the gravity")]
    public AnimationCurve gravityResponseCurve;
    [Tooltip("A little boost we apply to the mashing force, depending on position on the UI bar")]
    public AnimationCurve mashingResponseCurve;
    public float maxMarkerVelocity;

    [Header("Fang animation")]
    [Tooltip("How fast Fang switches into focused mode")]
    public float focusTime = 1f;
    [Tooltip("How the intensity of button-mashing VFX ramps up on Fang")]
    public AnimationCurve focusAnimCurve;
    public float fangFocusZoomScale = 1.3f;
    public float bgFocusZoomScale = 0.8f;
    [SerializeField] private float loseAnimDuration = 4f;
    [SerializeField] private float winAnimDuration = 2f;
    [Tooltip("Regular anim")]
    [SerializeField]
    private string regularAnim;
    [Tooltip("The name of Fang's 'meek' animation")]
    [SerializeField]
    private string losingAnim;
    [Tooltip("The name of Fang's 'focused' animation")]
    [SerializeField]
    private string intenseAnim;
    [Tooltip("The name of Fang's 'losing' animation")]
    [SerializeField]
    private string failureAnim;
    
    [Tooltip("The name of Fang's 'winning' animation")]
    [SerializeField]
    private string strFangMinigameWinAnim;

    [Header("Roberts animation")]
    [SerializeField]
    private string robertsSternAnim = "013_LOOP_Stern";
    [SerializeField]
    private string robertsNarrowEyesAnim = "040_ONE_NarrowsEyes";
    [SerializeField]
    private string robertsFrustratedAnim = "052_ONE_Frustrated";
    [SerializeField]
    private string robertsRollsEyes = "038_ONE_RollsEyes";

    [Header("Haptics")]
    [SerializeField]
    private SO_OneShotGamepadFeedback promptAppearHaptic;
    [SerializeField]
    private SO_OneShotGamepadFeedback heartbeatHaptic;

    [Header("Scene references")]
    [SerializeField]
    private View shotFang;
    [SerializeField]
    private View shotRoberts;
    [SerializeField]
    private SpriteAppearDisappearAnim mashButtonPrompt;
    [SerializeField]
    private RectTransform imgMarker;
    [SerializeField]
    private Scr_ChoiceBox btnGivePhone;
    [SerializeField]
    private Scr_ChoiceBox btnKeepPhone;
    [SerializeField]
    private Scr_Wheel wheel;
    [SerializeField]
    private SkeletonAnimation fangSkeleton;
    [SerializeField]
    public Scr_SpineCtrl robertsSkeleton;
    [SerializeField]
    private GameObject bgObj;
    [SerializeField]
    private QuickGradientRadialSettings radialGradient;
    [SerializeField]
    private BrownianMotion cameraShake;
    
    //-================-
    //- Private fields
    //-================-

    private ButtonMashingListener buttonMashingListener;
    
    /// <summary>
    /// onFang selects the shot camera, and shotCount counts SelectShot calls, which drive Roberts'
    /// scripted animations.
    /// </summary>
    private bool onFang;
    /// <summary>
    /// The score starts in the middle of the bar. A win requires it to be above successThreshold
    /// when the clock ends.
    /// </summary>
    private float along = 0.5f;
    private float focusIntensity;
    private bool isResisting = false;
    /// <summary>
    /// isFailing tracks which choice box is currently shown pressed. It starts true to match the
    /// Give Phone box being pressed at the start.
    /// </summary>
    private bool isFailing = true;
    private bool isFocused;
    private float focusStartTime;
    private float focusStartIntensity;
    private float focusEndIntensity;
    private float fangDefaultScale;
    private float bgDefaultScale;
    private Vector3 mashPromptDefaultPos;
    private Vector3 stareMeterDefaultPos;
    private float startingGravity;
    /// <summary>
    /// markerVelocity is added to along once per fixed step and is not scaled by delta time. It
    /// carries over between steps until it is clamped or a bar edge zeroes it.
    /// </summary>
    private float markerVelocity;
    private Vector2 tempVect;
    private float minigameStartTime;
    private bool runMovement;
    private int shotCount;

    public override int NumEndings { get { return 2; } }
    
    //-=================-
    //- Oh just some animation stuff
    //-=================-

    void SelectShot()
    {
        // The first call shows Roberts, and each later call flips onFang, so during the loop the
        // even-numbered shots land on Roberts. That is why the animation cases below are 0, 2 and
        // 4.
        ViewController.ChangeShotToInstant(onFang ? shotFang : shotRoberts, 0f, 0f);

        switch (shotCount)
        {
            // The roll-eyes animation comes in the first shot
            case 0:
                robertsSkeleton.PlayAnim(robertsRollsEyes, false);
                break;
            
            // Narrow eyes plays on the 3rd shot (we add +2 because we start at 0)
            case 2:
                robertsSkeleton.PlayAnim(robertsNarrowEyesAnim, false);
                break;
            
            // And on the fifth shot we do stern / frustrated depending on whether we're failing
            case 4:
                if (isFailing) robertsSkeleton.PlayAnim(robertsSternAnim, false);
                else robertsSkeleton.PlayAnim(robertsFrustratedAnim, false);
                break;
            
            // Otherwise, we do nothing.
            
        }
        
        shotCount++;
    }

    /// <summary>
    /// StartFocus and StopFocus both restart an interpolation from the current intensity toward 1
    /// or toward 0. Switching mid-transition therefore does not snap.
    /// </summary>
    void StartFocus()
    {
        isFocused = true;
        
        fangSkeleton.AnimationName = intenseAnim;

        focusStartTime = GameTime.time;
        focusStartIntensity = focusIntensity;
        focusEndIntensity = 1;
    }
    
    void StopFocus()
    {
        isFocused = false;
        
        fangSkeleton.AnimationName = losingAnim;
        
        focusStartTime = GameTime.time;
        focusStartIntensity = focusIntensity;
        focusEndIntensity = 0;
    }

    void UpdateFocusVfx()
    {
        // completion runs from 0 to 1 over focusTime, and the curve shapes it. Intensity is the
        // start value plus that factor times the distance to the target.
        float completion = Mathf.Clamp01((GameTime.time - focusStartTime) / focusTime);

        float intensityFactor = focusAnimCurve.Evaluate(completion);
        focusIntensity = focusStartIntensity + intensityFactor * (focusEndIntensity - focusStartIntensity);

        cameraShake.SetPositionScale(focusIntensity, focusIntensity, focusIntensity);

        // The scales are interpolated from the defaults captured at start toward the zoom scales.
        // For example, a default of 1 with a zoom of 1.3 at intensity 0.5 gives 1.15.
        fangSkeleton.transform.localScale = (fangDefaultScale + focusIntensity * (fangFocusZoomScale - fangDefaultScale)) * Vector3.one;
        bgObj.transform.localScale = (bgDefaultScale + focusIntensity * (bgFocusZoomScale - bgDefaultScale)) * Vector3.one;

    }
    
    //-================-
    //- The actual minigame parts... gameplay, win & lose
    //-================-

    protected override void BeginGameplay()
    {
        StartCoroutine(BeginGameplayCoroutine());
    }

    IEnumerator BeginGameplayCoroutine()
    {
        buttonMashingListener = FindObjectOfType<ButtonMashingListener>();

        radialGradient.Opacity = 0;
        
        // The default scales are read here, before any focus effect has changed them.
        // UpdateFocusVfx relies on them being the unzoomed sizes.
        focusIntensity = focusStartIntensity = focusEndIntensity = 0;
        cameraShake.SetPositionScale(0, 0, 0);
        fangDefaultScale = fangSkeleton.transform.localScale.x;
        bgDefaultScale = bgObj.transform.localScale.x;

        // Gravity is copied once, and the physics step uses this copy together with the time
        // curve.
        startingGravity = markerGravity;
        btnKeepPhone.IsDown(false);
        btnGivePhone.IsDown(true);

        Scr_GamepadManager.Instance.PlayGamepadFeedback(promptAppearHaptic);
        
        onFang = false;
        SelectShot();

        minigameStartTime = GameTime.time;
        
        //Listen for pressed buttons to shift focus
        float nextChangeTime = 0;
        // A copy is made so that popping cut times does not empty the inspector list. Cuts happen
        // in list order, measured in seconds of unpaused play.
        List<float> timeCodeList = new List<float>(cutTimeCodes);

        // Loads the next cut time. When none are left, it moves the time past minigameLength so no
        // further cut fires. For example, cuts {3, 7} with a length of 20 give cuts at 3 s and 7
        // s, then a target of 20.1, which is never reached.
        void UpdateTimeCode()
        {
            if (timeCodeList.Count > 0)
            {
                nextChangeTime = timeCodeList[0];
                timeCodeList.RemoveAt(0);
            }
            else
            {
                nextChangeTime = minigameLength + .1f;
            }
        }

        UpdateTimeCode();
        
        wheel.Arrive();

        fangSkeleton.AnimationName = regularAnim;

        float lastTime = GameTime.time;
        float firstTime = lastTime;
        
        while (GameTime.time - firstTime < minigameLength)
        {
            float time = GameTime.time; 
            // While paused, firstTime and focusStartTime are shifted forward by the frame's time.
            // This keeps paused time out of the countdown and the focus interpolation.
            // minigameStartTime, used by the gravity curve, is not shifted.
            if (Mgr_PlayState.IsPaused())
            {
                float deltaT = time - lastTime;
                firstTime += deltaT; 

                focusStartTime += deltaT;
            }

            lastTime = time;

            wheel.countdownTimeFrac = 1f - (GameTime.time - firstTime) / minigameLength;
            
            if (GameTime.time - firstTime >= nextChangeTime)
            {
                onFang = !onFang;
                SelectShot();

                UpdateTimeCode();
            }

            //Update focused VFX only while not paused
            if (!Mgr_PlayState.IsPaused())
            {
                if (buttonMashingListener.IsMashing)
                {
                    if (!isFocused) StartFocus();
                }
                else if (isFocused) StopFocus();

                UpdateFocusVfx();
            }
            
            // The physics step and the camera noise run only while the game is not paused.
            runMovement = Mgr_PlayState.IsPaused() == false;
            cameraShake.enablePositionNoise = Mgr_PlayState.IsPaused() == false;
            
            yield return null;
        }
        
        runMovement = false;
        // The check is strict, matching MinigameFixedUpdate: a score exactly at the threshold
        // counts as a loss.
        bool isSuccessful = along > successThreshold;
        mashButtonPrompt.Disappear();

        (isSuccessful ? btnKeepPhone : btnGivePhone).OnChoose();
        
        // The ending is always played on Fang's shot. This extra call also increments shotCount.
        if (!onFang)
        {
            onFang = true;
            SelectShot();
        }

        StopFocus();

        // Waits for the zoom and shake to settle back to 0. Intensity is start × (1 − curve
        // value), so the loop only ends once focusAnimCurve reaches 1 at completion 1.
        while (focusIntensity > 0)
        {
            UpdateFocusVfx();
            yield return null;
        }

        var winLoseAnim = isSuccessful ? intenseAnim : failureAnim;
        fangSkeleton.AnimationName = winLoseAnim;
        
        yield return new WaitForSeconds(isSuccessful ? winAnimDuration : loseAnimDuration);
        
        FinishMinigame(isSuccessful ? inkSuccessVal : inkFailVal);
    }


    /// <summary>
    /// Runs only while runMovement is set by the coroutine, so the score is frozen before the
    /// start, while paused and after the end.
    /// </summary>
    protected override void MinigameFixedUpdate()
    {
        if (!runMovement) return;
        
        //Apply gravity or thrust forces to a floating marker that represents our along-the-bar score
        markerVelocity += startingGravity * gravityResponseCurve.Evaluate(GameTime.time - minigameStartTime);
		
        // Only one press is counted per fixed step because the flag is cleared here. The thrust is
        // weighted by the curve at the current position.
        if (buttonMashingListener.newPressHappened) {
            buttonMashingListener.newPressHappened = false;
            markerVelocity += mashingThrust * mashingResponseCurve.Evaluate(along);
            
            Scr_GamepadManager.Instance.PlayGamepadFeedback(heartbeatHaptic);
        }

        markerVelocity = Mathf.Clamp(markerVelocity, -maxMarkerVelocity, maxMarkerVelocity);
        
        along += markerVelocity;
        // Hitting either end of the bar zeroes the velocity, so the marker does not keep built-up
        // speed pressed against the edge.
        if (along > 1 || along < 0) 
            markerVelocity = 0;

        along = Mathf.Clamp01(along);

        //Update the UI display of 'along'
        wheel.selectionTimeFrac = along;
        tempVect = imgMarker.anchoredPosition;
        // Maps the range 0–1 to ±markerMaxRange around the center. For example, along 0.75 with a
        // range of 350 gives x = 175, and along 0 gives −350.
        tempVect.x = (along - .5f) * markerMaxRange * 2f;
        imgMarker.anchoredPosition = tempVect;

        //Update the outcome fields if needed - which choice is has 'won' (for now)
        if (isFailing) {
            if (along > successThreshold) {
                btnKeepPhone.IsDown();
                btnGivePhone.IsDown(false);
                isFailing = false;
            }
        } else {
            if (along < successThreshold) {
                btnKeepPhone.IsDown(false);
                btnGivePhone.IsDown();
                isFailing = true;
            }
        }
    }
    
    //-================-
    //- This is how the minigame gets used elsewhere in the game; not super important but
    //- we always write this method
    //-================-

    public override void ChooseRandomEnding() { FinishMinigame(Random.value > 0.5f ? inkSuccessVal : inkFailVal); }

}
