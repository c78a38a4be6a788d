/*
 * Runs a timed photo-posing minigame. While posing, the heights of two icons on vertical bars are
 * turned each frame into left and right selection indices. Each index change fires a haptic ping,
 * plays a character animation and swaps in a bark line with a short slide. When the timer reaches
 * photoTimer, the phase moves to a white flash coroutine that swaps the main panel for the end
 * panel at full white. It then moves to a photo view that records a collectable, shows an icon and
 * finishes the game after eight seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class E211Photoday : Scr_MinigameControl
{
    /// <summary>
    /// Ascending bar heights at which each selection index begins; any serialized values are
    /// overwritten by CalculateTicks when gameplay begins.
    /// </summary>
    [SerializeField]
    float[] tickThresholds;
    [Header("Minigame properties")]
    [SerializeField]
    public List<string> leftOptionsBarkID = new List<string>();
    [SerializeField]
    public List<string> rightOptionsBarkID = new List<string>();
    [SerializeField]
    public List<string> leftAnimationNames = new List<string>();
    [SerializeField]
    public List<string> rightAnimationNames = new List<string>();
    [SerializeField]
    float photoTimer = 20;
    /// <summary>
    /// Duration in seconds of the SquashText slide.
    /// </summary>
    float textAnimTime = 0.2f;

    [Header("Haptics")]
    [SerializeField]
    SO_OneShotGamepadFeedback changeElementHaptic;

    [Header("Scene references")]
    [SerializeField]
    public View mainShot;
    [SerializeField]
    public TouchpadAndJoystickScroller scrollerL;
    [SerializeField]
    public TouchpadAndJoystickScroller scrollerR;
    [SerializeField]
    public RectTransform FadeBarL;
    [SerializeField]
    public RectTransform FadeBarR;
    [SerializeField]
    public RectTransform IconL;
    [SerializeField]
    public RectTransform IconR;
    [SerializeField]
    public Scr_SpineCtrl character;
    [SerializeField]
    public TextMeshProUGUI leftText;
    [SerializeField]
    public TextMeshProUGUI leftTextShadow;
    [SerializeField]
    public TextMeshProUGUI rightText;
    [SerializeField]
    public TextMeshProUGUI rightTextShadow;
    public CircleMeter timer;
    public Transform MainPanel;
    public Transform FlashPanel;
    public Transform EndPanel;
    public GameObject photoIcon;

    Player rewiredPlayer;

    /// <summary>
    /// Height of the left scroller's rect, cached in BeginGameplay; both scrollers are bounded to
    /// plus or minus half of it.
    /// </summary>
    float barHeight;
    /// <summary>
    /// Current tick index per side; both start at 0, which matches the bottom scroll point set in
    /// BeginGameplay.
    /// </summary>
    int selectionL;
    int selectionR;
    float currentTime;

    public override int NumEndings { get { return 1; } }

    /// <summary>
    /// Defaults to Posing as the enum's first value and is only stepped forward by NextPhase.
    /// </summary>
    public Phases Phase;
    public enum Phases
    {
        Posing,
        TakePhoto,
        ViewPhoto
    }

    public float flashUpTime;
    public float flashDownTime;
    public AnimationCurve flashUpCurve;
    public AnimationCurve flashDownCurve;

    /// <summary>
    /// Every exit path in this minigame finishes with -1.
    /// </summary>
    public override void ChooseRandomEnding()
    {
        FinishMinigame(-1);
    }

    public void ConfirmDone()
    {
        FinishMinigame(-1);
    }


    /// <summary>
    /// Bounds both scrollers to half the bar height each way and jumps them to the bottom, then
    /// builds the tick table. barHeight must be read before CalculateTicks divides it. A 300-high
    /// bar gives bounds -150..150 and a starting point of -150.
    /// </summary>
    protected override void BeginGameplay ()
    {
        if (spreadsheetDialogue == null)
        {
            spreadsheetDialogue = (SpreadsheetDialogue)FindObjectOfType(typeof(SpreadsheetDialogue));
        }

        barHeight = scrollerL.GetComponent<RectTransform>().sizeDelta.y;
        float tempScrollLim = barHeight / 2;
        scrollerL.DefineBounds(-tempScrollLim, tempScrollLim);
        scrollerR.DefineBounds(-tempScrollLim, tempScrollLim);
        scrollerL.JumpScrollPoint(-tempScrollLim);
        scrollerR.JumpScrollPoint(-tempScrollLim);

        CalculateTicks();

        rewiredPlayer = ReInput.players.GetPlayer(0);

        ViewController.ChangeShotToInstant(mainShot, 0f, 0f);
    }

    /// <summary>
    /// Steps to the next enum value and starts that phase's coroutine by name; the Posing case is
    /// never reached here because the phase only moves forward from it.
    /// </summary>
    void NextPhase()
    {
        Phase++;

        switch (Phase)
        {
            case Phases.Posing:
                break;
            case Phases.TakePhoto:
                StartCoroutine("Flash");
                break;
            case Phases.ViewPhoto:
                StartCoroutine("ViewPhoto");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only Posing needs per-frame work; the flash and photo phases run in coroutines.
    /// </summary>
    protected override void MinigameUpdate ()
    {
        if (Mgr_PlayState.IsPaused())
        {
            return;
        }

        switch (Phase)
        {
            case Phases.Posing:
                PosingUpdate();
                break;
            default:
                break;
        }

    }

    void PosingUpdate()
    {
        currentTime += Time.deltaTime;
        // The meter fraction is elapsed over total, so 5 s of a 20 s timer gives 0.25; the frame
        // that reaches the limit hands off to the flash without checking selections.
        timer.StartFrac = currentTime/photoTimer;
        if (currentTime >= photoTimer)
        {
            NextPhase();
        }
        else
        {
            // The fade bars shrink as the icons rise, since height is barHeight/2 minus icon y:
            // with a 300 bar, an icon at -150 gives 300 and one at 150 gives 0.
            FadeBarL.sizeDelta = new Vector2(30, barHeight / 2 + IconL.anchoredPosition.y * -1);
            FadeBarR.sizeDelta = new Vector2(30, barHeight / 2 + IconR.anchoredPosition.y * -1);
            // Shifts the icon height into 0..barHeight so it can be compared with tickThresholds.
            float leftFactor = IconL.anchoredPosition.y + barHeight / 2;
            float rightFactor = IconR.anchoredPosition.y + barHeight / 2;
            // Moves at most one tick per frame per side, so a fast scroll catches up over several
            // frames. With thresholds 0,100,200 and selection 0, a factor of 130 passes 100 and
            // steps to 1; the next frame stays there, because 130 is neither above 200 nor below
            // 100.
            if ((selectionL + 1 < tickThresholds.Length) && leftFactor > tickThresholds[selectionL + 1])
            {
                ++selectionL;
                Ping();
                ChangeAnim(selectionL, true);
            }
            else if ((selectionL - 1 > -1) && leftFactor < tickThresholds[selectionL])
            {
                --selectionL;
                Ping();
                ChangeAnim(selectionL, true);
            }

            if ((selectionR + 1 < tickThresholds.Length) && rightFactor > tickThresholds[selectionR + 1])
            {
                ++selectionR;
                Ping();
                ChangeAnim(selectionR, false);
            }
            else if ((selectionR - 1 > -1) && rightFactor < tickThresholds[selectionR])
            {
                --selectionR;
                Ping();
                ChangeAnim(selectionR, false);
            }
        }


    }

    /// <summary>
    /// Fades a white overlay up along flashUpCurve and swaps MainPanel for EndPanel while the
    /// screen is fully white. It then fades back down along flashDownCurve and advances to
    /// ViewPhoto. Time is scaled by 1/duration so the curves are sampled on 0..1.
    /// </summary>
    IEnumerator Flash()
    {
        Image flash = FlashPanel.GetComponent<Image>();
        flash.color = new Color(1, 1, 1, 0);
        FlashPanel.gameObject.SetActive(true);
        float time = 0;
        float evalFactor = 1.0f / flashUpTime;
        while (time <= flashUpTime)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }
            float factor = 0;
            factor = flashUpCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;
            flash.color = new Color(1, 1, 1, factor);
            yield return new WaitForEndOfFrame();
        }
        // Forces full white in case the last sampled value fell short of 1, so the panel swap
        // stays hidden behind the flash.
        flash.color = new Color(1, 1, 1, 1);
        EndPanel.gameObject.SetActive(true);
        MainPanel.gameObject.SetActive(false);
        LayerEffectRenderer.refreshActiveShots();
            
        yield return new WaitForEndOfFrame();

        time = 0;
        evalFactor = 1.0f / flashDownTime;
        while (time <= flashDownTime)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }
            float factor = 0;
            factor = flashDownCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;
            flash.color = new Color(1, 1, 1, 1-factor);
            yield return new WaitForEndOfFrame();
        }
        NextPhase();
    }

    /// <summary>
    /// Records the photo collectable, shows the photo icon and ends the minigame after eight
    /// seconds of scaled time.
    /// </summary>
    IEnumerator ViewPhoto()
    {
        Mgr_Collectables.CollectPhoto("photo101A");
        photoIcon.SetActive(true);
        yield return new WaitForSeconds(8);
        FinishMinigame(-1);
    }

    /// <summary>
    /// Plays the pose animation for the new index and writes the same bark into the text and its
    /// shadow; only the main text's parent gets the slide.
    /// </summary>
    void ChangeAnim(int ID, bool left)
    {
        character.PlayAnim(left? leftAnimationNames[ID] : rightAnimationNames[ID], false, left? 2:1);
        if (left)
        {
            leftText.text = spreadsheetDialogue.GetContent(leftOptionsBarkID[ID]);
            leftTextShadow.text = spreadsheetDialogue.GetContent(leftOptionsBarkID[ID]);
            StartCoroutine(SquashText(leftText));
        }
        else
        {
            rightText.text = spreadsheetDialogue.GetContent(rightOptionsBarkID[ID]);
            rightTextShadow.text = spreadsheetDialogue.GetContent(rightOptionsBarkID[ID]);
            StartCoroutine(SquashText(rightText));
        }
    }

    /// <summary>
    /// Slides the text's parent horizontally while keeping the side it sits on. Each frame x is 20
    /// * curve(t) * sign, so if flashUpCurve runs from 0 to 1 the box moves from the centre line
    /// out to 20 units over textAnimTime. It is then pinned at exactly 20.
    /// </summary>
    IEnumerator SquashText(TextMeshProUGUI text)
    {
        RectTransform rt = text.transform.parent.GetComponent<RectTransform>();
        // A parent at x exactly 0 counts as the right side.
        int multiplier = rt.anchoredPosition.x < 0 ? -1 : 1;
        float bump = 20;
        float full = 20;
        rt.anchoredPosition = new Vector2(bump * multiplier, rt.anchoredPosition.y);
        Vector2 start = rt.anchoredPosition;
        float time = 0;
        float evalFactor = 1.0f / textAnimTime;
        while (time <= textAnimTime)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }
            float factor = 0;
            factor = flashUpCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;
            float diff = bump * (1-factor);

            rt.anchoredPosition = new Vector2((full - diff) * multiplier, start.y);
            yield return new WaitForEndOfFrame();
        }
        rt.anchoredPosition = new Vector2(full * multiplier, rt.anchoredPosition.y);
    }

    void Ping()
    {
        Scr_GamepadManager.Instance.PlayGamepadFeedback(changeElementHaptic);
    }

    /// <summary>
    /// Splits the bar into equal chunks, one per left animation, with each threshold at a chunk's
    /// lower edge: a 300 bar and 3 animations give 0, 100 and 200.
    /// </summary>
    void CalculateTicks()
    {
        float chunk = barHeight / leftAnimationNames.Count;
        List<float> temp = new List<float>();
        for (int i = 0; i < leftAnimationNames.Count; i++)
        {
            temp.Add(chunk * i);
        }
        tickThresholds = temp.ToArray();
    }
}
